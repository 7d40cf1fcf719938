namespace MIVEFEN.Rater.Standard
{
    /// <summary>
    /// The game's rater: the prompt is the menu's RaterWindow.
    /// </summary>
    public class Rater : StandardRaterBase<Rater>
    {
        public override void Show(string trigger)
        {
            base.Show(trigger);
            MenuControl.instance.raterWindow.Show();
        }
    }
}
