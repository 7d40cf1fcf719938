// Stand-in for UnityEngine's WWW: no network; every request is done at once with an error and no text.
namespace UnityEngine
{
    public class WWW
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public bool isDone => true;
        public string error => "no network in the stand-in";
        public string text => "";
    }
}
