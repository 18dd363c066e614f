using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace Centroid
{
    /// <summary>
    /// A single High Score entry.
    /// </summary>
    public class LevelScore
    {
        public string difficulty;
        public int score;
        public int minutes;
        public int seconds;

        /// <summary>
        /// The parameterless constructor is needed by XmlSerializer; default entries have score 0,
        /// time 0:00 and a null difficulty.
        /// </summary>
        public LevelScore()
        {

        }

        public LevelScore(string Difficulty, int Score, TimeSpan timespan)
        {
            // Only the minutes and seconds parts are kept, so hours are dropped; 1 h 2 min 5 s is
            // stored as 02:05.
            minutes = timespan.Minutes;
            seconds = timespan.Seconds;
            difficulty = Difficulty;
            score = Score;
        }
    }

    /// <summary>
    /// Encapsulates information about scores the player scores for each level
    /// </summary>
    public class LevelScoreList
    {
        /// <summary>
        /// List of scores.
        /// </summary>
        private List<LevelScore> scores;

        public List<LevelScore> Scores
        {
            get { return scores; }
        }

        /// <summary>
        /// Constructor that initializes the scores
        /// list for each level to default values
        /// </summary>
        public LevelScoreList()
        {
            scores = new List<LevelScore>();
            // One slot per level, 30 slots; LoadScores builds the same defaults when no file
            // exists.
            for (int i = 0; i < 30; ++i)
            {
                scores.Add(new LevelScore());
            }
        }
        /// <summary>
        /// Method that adds the passed in score arguments into
        /// the appropriate spot corresponding to the level inside
        /// the list of scores
        /// </summary>
        /// <param name="theScore">the level score includes the score, level,
        /// and the time it took to achieve</param>
        /// <param name="index">the level number to be inserted into</param>
        public void AddScore(LevelScore theScore, int index)
        {
            // Scores are merged only when Campaign.FileExists reports a file on the current
            // device.
            if (Campaign.FileExists(CentroidGame.deviceManager.Device))
            {
                if (scores[index].score < theScore.score)
                {
                    scores[index].score = theScore.score;
                }
                // The harder difficulty wins, and an equal one overwrites; null or unknown names
                // count as Easy.
                if (getDifficultyIndex(scores[index].difficulty) <= getDifficultyIndex(theScore.difficulty))
                    scores[index].difficulty = theScore.difficulty;
                int scoreTime = scores[index].seconds + (scores[index].minutes * 60);
                int theScoreTime = theScore.seconds + (theScore.minutes * 60);
                // A stored time of 0 means no time is recorded yet, so any new time is taken;
                // otherwise the shorter one wins, so 1:30 (90 s) replaces 2:05 (125 s).
                if (scoreTime != 0)
                {
                    if (scoreTime > theScoreTime)
                    {
                        scores[index].seconds = theScore.seconds;
                        scores[index].minutes = theScore.minutes;
                    }
                }
                else
                {
                    scores[index].seconds = theScore.seconds;
                    scores[index].minutes = theScore.minutes;
                }
            }
        }

        /// <summary>
        /// Gets the integer value for which difficulty
        /// </summary>
        /// <param name="difficulty">difficulty string</param>
        /// <returns>the integer representing the difficulty: easy, normal, and hard</returns>
        private int getDifficultyIndex(string difficulty)
        {
            switch (difficulty)
            {
                case ("Easy"):
                    {
                        return 0;
                    }
                case ("Normal"):
                    {
                        return 1;
                    }
                case ("Hard"):
                    {
                        return 2;
                    }
            }
            return 0;
        }
        /// <summary>
        /// Saves the score to the storage device
        /// </summary>
        /// <param name="device">Storage Device</param>
        public void SaveScores(StorageDevice device)
        {
            if (Campaign.FileExists(device))
            {
                IAsyncResult result =
                    device.BeginOpenContainer("Centroid", null, null);

                // Blocks the calling thread until the container is open.
                result.AsyncWaitHandle.WaitOne();

                string filename = "LevelScores.sav";
                // using lets the container and file go on every way out, a failed read or write too.
                using StorageContainer container =
                    device.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();

                // CreateFile replaces any existing file, so the whole list is written each time.
                using Stream stream = container.CreateFile(filename);

                XmlSerializer serializer = new XmlSerializer(typeof(List<LevelScore>));

                serializer.Serialize(stream, scores);

                stream.Close();

                container.Dispose();
            }
        }

        /// <summary>
        /// Loads the scores from the storage device
        /// as long as there is space
        /// </summary>
        /// <param name="device">Storage device</param>
        public void LoadScores(StorageDevice device)
        {
            if (Campaign.FileExists(device))
            {
                IAsyncResult result =
                    device.BeginOpenContainer("Centroid", null, null);

                result.AsyncWaitHandle.WaitOne();

                // using lets the container and file go on every way out, a failed read or write too.
                using StorageContainer container =
                    device.EndOpenContainer(result);
                result.AsyncWaitHandle.Close();

                string filename = "LevelScores.sav";

                // With no save file, 30 default entries are written so that later loads find a
                // file.
                if (!container.FileExists(filename))
                {
                    container.Dispose();

                    scores = new List<LevelScore>();

                    for (int i = 0; i < 30; i++)
                    {
                        scores.Add(new LevelScore());
                    }

                    SaveScores(device);

                    return;
                }


                using Stream stream = container.OpenFile(filename, FileMode.Open);


                XmlSerializer serializer = new XmlSerializer(typeof(List<LevelScore>));

                scores = (List<LevelScore>)serializer.Deserialize(stream);

                stream.Close();

                container.Dispose();
            }
        }
        public string ShowScore(int index)
        {
            string retVal = " ";
            // Reads slot index + 1, so levels are numbered from 0 here while the list is used from
            // slot 1; index must be at most 28.
            LevelScore theScore = scores[index + 1];
            retVal = "Highest Score:    " + theScore.score + "\nLowest Time:      " + theScore.minutes.ToString("00")
                + ":" + theScore.seconds.ToString("00") + "\nDifficulty:       " + theScore.difficulty;


            return retVal;
        }
    }
}
