/*
 * Turns a string into positioned TextLine rows inside a rectangle and shows them either
 * typewriter-style or as a scrolling roll. The constructor builds the rows, either by word
 * wrapping the text or by reading the file at the given path. Update ticks row timers and
 * scrolling after a delay measured in milliseconds. Draw reveals characters, moves every row up
 * one line when a row finishes, sets waitOnPlayer after every third row and sets canExit at the
 * last row. Because that progress happens in Draw, a non-scrolling block advances only while it is
 * drawn.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Centroid
{
    class TextBlock
    {
        /// <summary>
        /// Milliseconds of row time needed to type a whole row, whatever its length.
        /// </summary>
        private const float timerLength = 1000;
        private Rectangle mDisplayArea;
        private SpriteFont mFont;
        private List<TextLine> mTextLines;
        private string text;
        private bool scrollingText;
        public float transitionAlpha;
        /// <summary>
        /// Countdown to the next tick of Update; it is reloaded from fMaxScrollDelay, which Draw
        /// sets to 5 or 150.
        /// </summary>
        private float fScrollDelay = 5;
        private float fMaxScrollDelay;
        /// <summary>
        /// Flags that TextBox reads: waitOnPlayer pauses typing until it is cleared from outside,
        /// and canExit marks that the last row has been reached.
        /// </summary>
        public bool waitOnPlayer = false, canExit = false;

        public List<TextLine> TextLines
        {
            get { return mTextLines; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public TextBlock(Rectangle theArea, SpriteFont theFont, string theText, bool wordWrapping, bool scrollingtext)
        {
            text = theText;
            mDisplayArea = theArea;
            mFont = theFont;
            mTextLines = new List<TextLine>();
            scrollingText = scrollingtext;
            if (wordWrapping)
                CalculateTextDisplay(theText);
            else
                ReadLinesFromFile(theText);
        }

        public void Update(GameTime theGameTime, float speed)
        {
            // Row timers advance only on ticks, each by this frame's elapsed time, so a longer
            // delay slows the typing.
            fScrollDelay -= theGameTime.ElapsedGameTime.Milliseconds;
            if (fScrollDelay < 0)
            {
                fScrollDelay = fMaxScrollDelay;
                foreach (TextLine line in mTextLines)
                {
                    // Only rows at or above the entry row, three line heights above the bottom,
                    // gain typing time, and none do while waiting on the player.
                    if (line.Position.Y <= mDisplayArea.Y + mDisplayArea.Height - mFont.LineSpacing * 3)
                        if (!waitOnPlayer)
                            line.Update(theGameTime);
                    if (scrollingText)
                    {
                        line.Position.Y -= 1 * speed;
                        // In scrolling mode a row fades in by 1/16 per tick inside the visible
                        // band and fades out elsewhere, so it takes 16 ticks to go between 0 and
                        // 1.
                        if (line.Position.Y <= mDisplayArea.Y + mDisplayArea.Height - mFont.LineSpacing * 3 && line.Position.Y > mDisplayArea.Y + 25)
                        {
                            line.transitionAlpha = Math.Min(line.transitionAlpha + 0.0625f, 1);
                        }
                        else
                            line.transitionAlpha = Math.Max(line.transitionAlpha - 0.0625f, 0);
                    }
                }
            }
        }
        public void Draw(SpriteBatch theBatch, Color textColor)
        {
            for (int i = 0; i < mTextLines.Count; i++)
            {
                // The visible band runs from 10 pixels below the area's top down to the entry row.
                if (mTextLines[i].Position.Y <= mDisplayArea.Y + mDisplayArea.Height - mFont.LineSpacing * 3)
                    if (mTextLines[i].Position.Y > mDisplayArea.Y + 10)
                    {
                        if (!scrollingText)
                        {
                            if (mTextLines[i].fTimer >= timerLength)
                            {
                                theBatch.DrawString(mFont, mTextLines[i].Text, mTextLines[i].Position, textColor * transitionAlpha);
                                // This runs once per row, when it finishes: rows with index 2, 5,
                                // 8 and so on pause for the player, and every row moves up one
                                // line to make room.
                                if (!mTextLines[i].typedOut)
                                {
                                    mTextLines[i].typedOut = true;
                                    if (i % 3 == 2) waitOnPlayer = true;
                                    if (i == mTextLines.Count - 1) canExit = true;
                                    mTextLines[i].Position.Y -= mFont.LineSpacing;
                                    for (int j = 0; j < i; j++)
                                    {
                                        mTextLines[j].Position.Y -= mFont.LineSpacing;
                                    }
                                    for (int j = i + 1; j < mTextLines.Count; j++)
                                    {
                                        mTextLines[j].Position.Y -= mFont.LineSpacing;
                                    }
                                }
                            }
                            else
                            {
                                // The typed share of the row is fTimer / 1000; a 20-character row
                                // at fTimer 500 gives 10 characters, and one fewer, 9, is drawn.
                                int charsToDraw = (int)(mTextLines[i].Text.Length * (mTextLines[i].fTimer / timerLength));
                                string typedText = mTextLines[i].Text.Substring(0, Math.Max(0, charsToDraw - 1));

                                theBatch.DrawString(mFont, typedText, mTextLines[i].Position, textColor * transitionAlpha);
                                // If the last character typed was a punctuation mark, pause for 150 milliseconds
                                string lastChar = string.Empty;
                                if (typedText.Length > 0)
                                    lastChar = typedText.Substring(typedText.Length - 1, 1);
                                // A period, comma or exclamation mark just typed stretches the
                                // tick delay to 150 ms as a pause; otherwise the newest character
                                // is drawn again in white over its own position.
                                if (lastChar == "." || lastChar == "," || lastChar == "!") MaxScrollDelay = 150;
                                else
                                {
                                    MaxScrollDelay = 5;
                                    theBatch.DrawString(mFont, lastChar, new Vector2(mTextLines[i].Position.X +
                                        mFont.MeasureString(typedText).X - mFont.MeasureString(lastChar).X, mTextLines[i].Position.Y), Color.White * transitionAlpha);
                                }
                            }
                        }
                        else
                        {
                            // In scrolling mode, canExit is set once the last row enters the
                            // visible band.
                            if (i == mTextLines.Count - 1) canExit = true;
                            theBatch.DrawString(mFont, mTextLines[i].Text, mTextLines[i].Position, textColor * mTextLines[i].transitionAlpha);
                        }
                    }
            }
        }

        public void CalculateTextDisplay(string theText)
        {
            string currentLine = string.Empty;
            string currentWord = string.Empty;
            // The first row starts at the entry row, and each later row sits one line height below
            // it, moving into view as rows shift up.
            int yLocation = mDisplayArea.Y + mDisplayArea.Height - mFont.LineSpacing * 3;
            char charToAdd;
            char[] theCharArray = theText.ToCharArray();

            for (int i = 0; i < theCharArray.Length; i++)
            {
                charToAdd = theCharArray[i];

                // The wrap is greedy: when the current line plus the partial word plus the next
                // character measures (as the length of the size vector) more than the width, the
                // finished words become a row and the partial word carries over to the next one.
                if (mFont.MeasureString(currentLine + currentWord + charToAdd).Length() > mDisplayArea.Width)
                {
                    mTextLines.Add(new TextLine(new Vector2(mDisplayArea.X, yLocation), currentLine));
                    yLocation += mFont.LineSpacing;
                    currentLine = string.Empty;
                }

                currentWord += charToAdd;

                // A word ends at a space and keeps it, so rows break only between words.
                if (charToAdd == ' ')
                {
                    currentLine += currentWord;
                    currentWord = string.Empty;
                }
            }
            mTextLines.Add(new TextLine(new Vector2(mDisplayArea.X, yLocation), currentLine + currentWord));
        }
        public void ReadLinesFromFile(string path)
        {
            using (StreamReader sr = new StreamReader(path))
            {
                string line = string.Empty;
                // The given string is read as a file path, and rows are appended one line height
                // apart, starting two line heights above the area's bottom.
                int yLocation = mDisplayArea.Y + mDisplayArea.Height - mFont.LineSpacing * 2;
                mTextLines.Add(new TextLine(new Vector2(mDisplayArea.X, yLocation), line));
                while (line != null)
                {
                    yLocation += mFont.LineSpacing;
                    mTextLines.Add(new TextLine(new Vector2(mDisplayArea.X, yLocation), line));
                    line = sr.ReadLine();
                }
            }
        }

        public float MaxScrollDelay
        {
            get
            {
                return fMaxScrollDelay;
            }
            set
            {
                fMaxScrollDelay = value;
            }
        }
    }
}
