/*
 * Holds an x, y position together with a score for it.
 */
namespace Equiper
{
    public class MatchResult
    {
        public int x;
        public int y;
        public double score;

        public MatchResult(int x, int y, double score)
        {
            this.x = x;
            this.y = y;
            this.score = score;
        }
    }
}
