// Stand-in for the Anti-Cheat Toolkit asset-store package (CodeStage.AntiCheat): the obscured
// value types, ObscuredPrefs and the speed-hack detector, with only the members the game calls.
// Obscured values are kept XOR-ed with a random key per instance, so the plain number is not in
// memory; they convert implicitly to and from the plain type, and all arithmetic and comparisons
// go through those conversions (no operators of their own apart from ++).
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat
{
    // Holder so that `using CodeStage.AntiCheat;` names a namespace with a type in it.
    internal static class AntiCheatKeys
    {
        internal static int NewKey()
        {
            int key;
            do
            {
                key = System.Random.Shared.Next(int.MinValue, int.MaxValue);
            } while (key == 0);
            return key;
        }
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int key;
        private int hidden;

        private ObscuredInt(int value)
        {
            key = AntiCheatKeys.NewKey();
            hidden = value ^ key;
        }

        private int Value
        {
            get { return hidden ^ key; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.Value + 1);
        }

        public bool Equals(ObscuredInt other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long key;
        private long hidden;

        private ObscuredLong(long value)
        {
            key = ((long)AntiCheatKeys.NewKey() << 32) | (uint)AntiCheatKeys.NewKey();
            hidden = value ^ key;
        }

        private long Value
        {
            get { return hidden ^ key; }
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value.Value;
        }

        public bool Equals(ObscuredLong other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredLong && Equals((ObscuredLong)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private int key;
        private int hidden;

        private ObscuredFloat(float value)
        {
            key = AntiCheatKeys.NewKey();
            hidden = BitConverter.SingleToInt32Bits(value) ^ key;
        }

        private float Value
        {
            get { return BitConverter.Int32BitsToSingle(hidden ^ key); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public static ObscuredFloat operator ++(ObscuredFloat value)
        {
            return new ObscuredFloat(value.Value + 1f);
        }

        public bool Equals(ObscuredFloat other)
        {
            return Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        // The plain float's own text: shortest round-trip form, as float.ToString() gives.
        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public sealed class ObscuredString
    {
        private readonly char key;
        private readonly char[] hidden;

        private ObscuredString(string value)
        {
            key = (char)System.Random.Shared.Next(1, char.MaxValue);
            hidden = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                hidden[i] = (char)(value[i] ^ key);
            }
        }

        private string Value
        {
            get
            {
                char[] plain = new char[hidden.Length];
                for (int i = 0; i < hidden.Length; i++)
                {
                    plain[i] = (char)(hidden[i] ^ key);
                }
                return new string(plain);
            }
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.Value;
        }

        public override bool Equals(object obj)
        {
            ObscuredString other = obj as ObscuredString;
            return other != null && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }

    // Stores strings through PlayerPrefs, encoded (UTF-8 bytes XOR-ed with a fixed key, in base64),
    // so the saved text is not plain.
    public static class ObscuredPrefs
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("CodeStage.AntiCheat.Stand-in");

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, Encode(value ?? string.Empty));
        }

        public static string GetString(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            string decoded = Decode(PlayerPrefs.GetString(key));
            return decoded ?? defaultValue;
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        private static string Encode(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Xor(bytes);
            return Convert.ToBase64String(bytes);
        }

        private static string Decode(string stored)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(stored);
                Xor(bytes);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static void Xor(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] ^= Key[i % Key.Length];
            }
        }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // Compares how far the game's clock (Time.realtimeSinceStartup) moved with how far the wall
    // clock (PlayerLoop.Now) moved, once per second of wall clock, and calls the callback once
    // when the game clock ran ahead by more than 20% and more than half a second.
    public static class SpeedHackDetector
    {
        /// <summary>
        /// The interval and thresholds are fixed here, and one bad interval is enough to call the
        /// callback. ACTk's detector is a component whose interval, maxFalsePositives and coolDown
        /// can be set.
        /// </summary>
        private const double Interval = 1.0;
        private const double MinLead = 0.5;
        private const double MaxRatio = 1.2;

        private static Action callback;
        private static DateTime startWall;
        private static double startGame;

        static SpeedHackDetector()
        {
            PlayerLoop.AddFrameHook(Check);
            PlayerLoop.Resetting += () => callback = null;
        }

        public static void StartDetection(Action detectionCallback)
        {
            callback = detectionCallback;
            Rebase();
        }

        private static void Rebase()
        {
            startWall = PlayerLoop.Now;
            startGame = Time.realtimeSinceStartup;
        }

        private static void Check()
        {
            if (callback == null)
            {
                return;
            }
            double wall = (PlayerLoop.Now - startWall).TotalSeconds;
            double game = Time.realtimeSinceStartup - startGame;
            // A clock that went back (the loop was reset) starts a new interval.
            if (wall < 0 || game < 0)
            {
                Rebase();
                return;
            }
            if (wall < Interval && game - wall <= MinLead)
            {
                return;
            }
            Rebase();
            if (game - wall > MinLead && game > wall * MaxRatio)
            {
                Action detected = callback;
                callback = null;
                detected();
            }
        }
    }
}
