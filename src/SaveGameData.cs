/*
 * Defines the player colour choices and a struct of score, level, colour, weapon and tutorial
 * progress; its fields are public, which XmlSerializer needs to include them.
 */
using System.Xml.Serialization;

namespace Centroid
{
    public enum PlayerColor
    {
        Blue,
        Red,
        Yellow,
        Green,
        Purple,
        Orange,
        Cyan,
        Fushia,
        Pink,
        Silver,
        Turquoise
    }
    public struct SaveGameData
    {
        public string _difficulty;
        public int _score;
        public int _levelIndex;
        public int _maxlevelIndex;
        public PlayerColor _color;
        public bool _fileExists;
        public bool _tutorialCompleted;
        public int _weaponIndex;
    }
}
