// Stand-in for the ad plugin's remote parameters (MIVEFEN.ProjectPluginParameters): every key is empty.
namespace MIVEFEN.ProjectPluginParameters
{
    public class ParameterManager
    {
        public static readonly ParameterManager Instance = new ParameterManager();

        /// <summary>No remote parameters here: every key is empty.</summary>
        public string Get(string key)
        {
            return string.Empty;
        }
    }
}
