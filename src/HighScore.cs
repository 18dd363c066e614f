/*
 * Holds one high-score record with public fields that XmlSerializer writes and reads, using the
 * empty constructor. The two-argument constructor stamps the current local date and time.
 * ShowScore formats the record into fixed-width columns.
 */
using System.Xml.Serialization;

namespace Centroid
{
    public class HighScore
    {

        #region Fields

        public string difficulty;
        public int score;
        public string datetime;

        #endregion

        #region Construction

        public HighScore()
        {
        }


        public HighScore(string Difficulty, int Score)
        {
            datetime = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
            difficulty = Difficulty;
            score = Score;
        }

        #endregion

        public string ShowScore()
        {
            string scoreEntry;
            // Score and difficulty are left-aligned in widths of 10 and 7, and the date is
            // right-aligned in 19.
            scoreEntry = string.Format("{0, -10}   {1, -7}   {2, 19}", score, difficulty, datetime);
            return scoreEntry;
        }
    }
}
