/*
 * Holds the game options as static fields and moves them to and from one registry subkey under
 * HKEY_LOCAL_MACHINE. LoadSettings opens or creates the subkey, overwrites each field whose value
 * exists, and fills each high-score list with five entries, using an empty string for any missing
 * one. SaveSettings writes every field back in the same formats, but only when the subkey already
 * exists. Enums are stored as text and flags as 0 or 1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Yukon
{
    public enum GameType
    {
        Klondike,
        Yukon
    }

    public enum ScoreType
    {
        BestTime,
        TimeAttack
    }

    public enum CardType
    {
        Simple,
        Skinned
    }

    public enum FoundationSide
    {
        Left,
        Right
    }

    public enum ButtonSide
    {
        Left,
        Right
    }

    class Settings
    {
        /// <summary>
        /// These defaults stay in force for any value the registry lacks.
        /// </summary>
        public static string ownerName = "";
        public static string regKey = "";
        public static GameType gameType = GameType.Yukon;
        public static int klondikeStockCards = 3;
        public static bool keepScore = true;
        public static ScoreType scoreType = ScoreType.BestTime;
        public static bool autoPlay = true;
        public static bool enableKeyboard = false;
        public static CardType cardType = CardType.Simple;
        public static int cardBackImageIndex = 0;
        public static FoundationSide foundationSide = FoundationSide.Left;
        public static ButtonSide buttonSide = ButtonSide.Right;
        public static List<string> klondikeHighScores = new List<string>();
        public static List<string> yukonHighScores = new List<string>();

        private static String subkeyName = @"Software\Northwind Games\Yukon";

        public static void LoadSettings()
        {
            // The subkey is opened read-only first. A missing subkey is created so later saves
            // find it; a new subkey has no values, so every default stays.
            RegistryKey yukonKey = Registry.LocalMachine.OpenSubKey(subkeyName, false);

            if (yukonKey == null)
            {
                // create the application's subkey
                yukonKey = Registry.LocalMachine.CreateSubKey(subkeyName);
            }

            // Numeric values are cast straight to int, so a value stored as another type throws
            // InvalidCastException. Text values fall to the second choice on any mismatch: only
            // "Klondike" gives Klondike and only "Best Time" gives BestTime, so the saved "Time
            // Attack!" reads back as TimeAttack.
            if (yukonKey != null)
            {
                //Owner name
                if (yukonKey.GetValue("OwnerName") != null)
                    ownerName = (string)yukonKey.GetValue("OwnerName");

                //Registration Key
                if (yukonKey.GetValue("Key") != null)
                {
                    // A non-empty stored key is passed through Registration.EncryptKey and the
                    // result is kept; an empty one leaves regKey as it was.
                    string encKey = (string)yukonKey.GetValue("Key");
                    if (encKey.Length > 0)
                        regKey = Registration.EncryptKey(encKey);
                }

                //Game type
                if (yukonKey.GetValue("GameType") != null)
                    gameType = (string)yukonKey.GetValue("GameType") == "Klondike" ? GameType.Klondike : GameType.Yukon;

                //Stock cards
                if (yukonKey.GetValue("KlondikeStockCards") != null)
                    klondikeStockCards = (int)yukonKey.GetValue("KlondikeStockCards");

                //Keep score
                if (yukonKey.GetValue("KeepScore") != null)
                    keepScore = (int)yukonKey.GetValue("KeepScore") != 0;

                //Score type
                if (yukonKey.GetValue("ScoreType") != null)
                    scoreType = (string)yukonKey.GetValue("ScoreType") == "Best Time" ? ScoreType.BestTime : ScoreType.TimeAttack;

                //Auto play
                if (yukonKey.GetValue("AutoPlay") != null)
                    autoPlay = (int)yukonKey.GetValue("AutoPlay") != 0;

                //Enable keyboard
                if (yukonKey.GetValue("EnableKeyboard") != null)
                    enableKeyboard = (int)yukonKey.GetValue("EnableKeyboard") != 0;

                //Card type
                if (yukonKey.GetValue("CardType") != null)
                    cardType = (string)yukonKey.GetValue("CardType") == "Simple" ? CardType.Simple : CardType.Skinned;

                //Card back image index
                if (yukonKey.GetValue("CardBackImageIndex") != null)
                    cardBackImageIndex = (int)yukonKey.GetValue("CardBackImageIndex");

                //Foundation side
                if (yukonKey.GetValue("FoundationSide") != null)
                    foundationSide = (string)yukonKey.GetValue("FoundationSide") == "Left" ? FoundationSide.Left : FoundationSide.Right;

                //Button side
                if (yukonKey.GetValue("ButtonSide") != null)
                    buttonSide = (string)yukonKey.GetValue("ButtonSide") == "Left" ? ButtonSide.Left : ButtonSide.Right;

                //Klondike high scores
                for (int i = 1; i <= 5; ++i)
                {
                    // Missing slots still get an empty entry, so each call adds exactly five items
                    // to each list.
                    if (yukonKey.GetValue("KHS" + i.ToString()) != null)
                        klondikeHighScores.Add((string)yukonKey.GetValue("KHS" + i.ToString()));
                    else
                        klondikeHighScores.Add("");
                }

                //Yukon high scores
                for (int i = 1; i <= 5; ++i)
                {
                    if (yukonKey.GetValue("YHS" + i.ToString()) != null)
                        yukonHighScores.Add((string)yukonKey.GetValue("YHS" + i.ToString()));
                    else
                        yukonHighScores.Add("");
                }

                yukonKey.Close();
            }
        }

        /// <summary>
        /// The subkey is opened writable. Unlike LoadSettings, this method doesn't create it, so
        /// with no subkey nothing is written.
        /// </summary>
        public static void SaveSettings()
        {
            // set the application's subkey
            RegistryKey yukonKey = Registry.LocalMachine.OpenSubKey(subkeyName, true);

            // Every value is rewritten on each save. The high-score loops read entries 0 to 4, so
            // each list must hold at least five, as a LoadSettings that opened the subkey leaves
            // it.
            if (yukonKey != null)
            {
                //Owner name
                yukonKey.SetValue("OwnerName", ownerName);

                //Registration Key
                string encKey = "";
                // An empty regKey is saved as an empty string rather than passed to
                // Registration.EncryptKey.
                if (regKey.Length > 0)
                    encKey = Registration.EncryptKey(regKey);
                yukonKey.SetValue("Key", encKey);

                //Game type
                yukonKey.SetValue("GameType", gameType == GameType.Klondike ? "Klondike" : "Yukon");

                //Stock cards
                yukonKey.SetValue("KlondikeStockCards", klondikeStockCards);

                //Keep score
                yukonKey.SetValue("KeepScore", keepScore ? 1 : 0);

                //Score type
                yukonKey.SetValue("ScoreType", scoreType == ScoreType.BestTime ? "Best Time" : "Time Attack!");

                //Auto play
                yukonKey.SetValue("AutoPlay", autoPlay ? 1 : 0);

                //Enable keyboard
                yukonKey.SetValue("EnableKeyboard", enableKeyboard ? 1 : 0);

                //Card type
                yukonKey.SetValue("CardType", cardType == CardType.Simple ? "Simple" : "Skinned");

                //Card back image index
                yukonKey.SetValue("CardBackImageIndex", cardBackImageIndex);

                //Foundation side
                yukonKey.SetValue("FoundationSide", foundationSide == FoundationSide.Left ? "Left" : "Right");

                //Button side
                yukonKey.SetValue("ButtonSide", buttonSide == ButtonSide.Left ? "Left" : "Right");
                
                //Klondike high scores
                for (int i = 1; i <= 5; ++i)
                    yukonKey.SetValue("KHS" + i.ToString(), klondikeHighScores[i-1]);

                //Yukon high scores
                for (int i = 1; i <= 5; ++i)
                    yukonKey.SetValue("YHS" + i.ToString(), yukonHighScores[i-1]);

                yukonKey.Close();
            }
        }
    }
}
