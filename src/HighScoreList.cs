using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Centroid
{
    public class HighScoreList
    {
        #region Fields

        /// <summary>
        /// Stays null until the first AddScore or a LoadScores that finds a file.
        /// </summary>
        private List<HighScore> scores;

        #endregion

        #region Properties

        public List<HighScore> Scores
        {
            get { return scores; }
        }

        #endregion

        #region Construction

        public HighScoreList()
        {
        }

        #endregion


        /// <summary>
        /// Keeps the list sorted from highest to lowest, with ten entries at most.
        /// </summary>
        public void AddScore(HighScore theScore)
        {
            if (scores == null)
                scores = new List<HighScore>();

            bool added = false;

            for (int i = 0; i < scores.Count; i++)
            {
                // Strict less-than places a new score after existing equal ones: adding 300 to
                // 500, 300, 300 puts it fourth.
                if (scores[i].score < theScore.score)
                {
                    scores.Insert(i, theScore);
                    added = true;

                    // Inserting into a full list makes an eleventh entry, which is dropped.
                    if (scores.Count > 10)
                        scores.RemoveAt(10);
                    break;
                }
            }

            // A score no higher than any stored entry gets in only when fewer than ten are stored.
            if (!added && scores.Count < 10)
                scores.Add(theScore);
        }

        public void SaveScores(StorageDevice device)
        {
            // With no storage device (nobody signed in) the scores are kept in memory only.
            if (device == null) return;

            // Blocks until the storage container opens.
            IAsyncResult result = device.BeginOpenContainer("Centroid", null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            string fileName = "HighScores.sav";

            // Get the StorageContainer.
            // using lets the container and file go on every way out, a failed read or write too.
            using StorageContainer container = device.EndOpenContainer(result);


            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            // Open stream.
            using Stream stream = container.CreateFile(fileName);

            // Write
            XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
            // Overwrites any earlier file. The data is committed only when the container is
            // disposed below.
            serializer.Serialize(stream, scores);

            // Close the file.
            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();
        }

        public void LoadScores(StorageDevice device)
        {
            // With no storage device there is nothing to load and scores keeps its current value.
            if (device == null) return;

            IAsyncResult result = device.BeginOpenContainer("Centroid", null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            // Get the StorageContainer.
            // using lets the container and file go on every way out, a failed read or write too.
            using StorageContainer container = device.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();

            string fileName = "HighScores.sav";

            // Check to see whether the save exists.
            if (!container.FileExists(fileName))
            {
                // Dispose the container. 
                container.Dispose();
                // With no save file, scores keeps its current value.
                return;
            }

            // Open stream.
            using Stream stream = container.OpenFile(fileName, FileMode.Open);

            // Read
            XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
            // Replaces the whole list with the saved one.
            scores = (List<HighScore>)serializer.Deserialize(stream);

            // Close the file.
            stream.Close();

            // Dispose the container.
            container.Dispose();
        }

        public String ShowScores()
        {
            string Header = string.Format("       {0, -10}   {1, -7}   {2, 16}\n", "Score", "Difficulty", "Date and Time");
            string Body = "\n";
            for (int i = 0; i < scores.Count; i++)
            {
                // The rank is padded to seven characters so the columns line up under the header.
                Body += string.Format("{0, -7}", i + 1 + ".   ") + scores[i].ShowScore() + "\n\n";
            }
            return string.Format(Header + Body);
        }
    }
}
