// Stand-in for the Revive competition service: no server can be reached, so no competition is ever found.
namespace Revive
{
    public static class CompetitionManager
    {
        public static void CheckServerForCompetition()
        {
        }
    }
}
