// Stand-in for XNA's Xbox LIVE services (Microsoft.Xna.Framework.GamerServices), which MonoGame
// does not have: the game stays a trial, buys nothing, and signs in one local profile.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public enum GamerPrivilegeSetting { Blocked, FriendsOnly, Everyone }

    public class GamerPrivileges
    {
        public GamerPrivilegeSetting AllowCommunication { get { return GamerPrivilegeSetting.Everyone; } }
    }

    public abstract class Gamer
    {
        /// <summary>Empty until Guide.ShowSignIn.</summary>
        public static readonly List<SignedInGamer> SignedInGamers = new List<SignedInGamer>();
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
        public bool IsGuest { get { return false; } }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public IEnumerable<Gamer> GetFriends() { return new Gamer[0]; }
    }

    public static class Guide
    {
        /// <summary>True (unpaid) unless a test sets it otherwise.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>Buys nothing; throws for a player who is not signed in.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                if (gamer.PlayerIndex == player) return;
            throw new InvalidOperationException("Player " + player + " is not signed in.");
        }

        /// <summary>Signs in one local, non-guest profile as player One.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                if (gamer.PlayerIndex == PlayerIndex.One) return;
            Gamer.SignedInGamers.Add(new SignedInGamer { PlayerIndex = PlayerIndex.One });
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients) { }
    }
}
