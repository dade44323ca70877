// Stand-in for the anti-cheat package's ObscuredInt, ObscuredLong and ObscuredFloat: each keeps only
// its value encrypted (XOR with an int key) and the key it was encrypted with, as ObscuredDateTime
// does, so a value set before SetNewCryptoKey stays readable; a default instance reads 0.
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		private static int cryptoKey = 444444;

		private int currentCryptoKey;
		private int hiddenValue;

		public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

		public static int Encrypt(int value, int key) { return value ^ key; }
		public static int Decrypt(int value, int key) { return value ^ key; }

		private ObscuredInt(int value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = Encrypt(value, cryptoKey);
		}

		// A default struct has key 0 and hidden 0, which decrypts to 0.
		private int InternalDecrypt() { return Decrypt(hiddenValue, currentCryptoKey); }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		/// <summary>
		/// The anti-cheat package's ObscuredInt also keeps a plain copy and reports a mismatch to
		/// ObscuredCheatingDetector; this stub keeps no copy and never calls the detector.
		/// </summary>
		public static implicit operator int(ObscuredInt value) { return value.InternalDecrypt(); }
		public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.InternalDecrypt() + 1); }
		public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.InternalDecrypt() - 1); }
		public override string ToString() { return InternalDecrypt().ToString(CultureInfo.InvariantCulture); }
	}

	[Serializable]
	public struct ObscuredLong
	{
		private static long cryptoKey = 444442L;

		private long currentCryptoKey;
		private long hiddenValue;

		public static void SetNewCryptoKey(long newKey) { cryptoKey = newKey; }

		public static long Encrypt(long value, long key) { return value ^ key; }
		public static long Decrypt(long value, long key) { return value ^ key; }

		private ObscuredLong(long value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = Encrypt(value, cryptoKey);
		}

		private long InternalDecrypt() { return Decrypt(hiddenValue, currentCryptoKey); }

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.InternalDecrypt(); }
		public static ObscuredLong operator ++(ObscuredLong v) { return new ObscuredLong(v.InternalDecrypt() + 1); }
		public static ObscuredLong operator --(ObscuredLong v) { return new ObscuredLong(v.InternalDecrypt() - 1); }
		public override string ToString() { return InternalDecrypt().ToString(CultureInfo.InvariantCulture); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		private static int cryptoKey = 230887;

		private int currentCryptoKey;
		private int hiddenValue;

		public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

		private ObscuredFloat(float value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ cryptoKey;
		}

		private float InternalDecrypt() { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.InternalDecrypt(); }
		public override string ToString() { return InternalDecrypt().ToString("R", CultureInfo.InvariantCulture); }
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	/// <summary>Told of a mismatch between an obscured value and its plain copy while it runs.</summary>
	public class ObscuredCheatingDetector
	{
		public static bool isRunning { get; private set; }
		public static ObscuredCheatingDetector Instance { get; private set; }

		private Action detected;

		public static void StartDetection(Action callback)
		{
			// Unlike the package, where the detector is a component on a scene object that checks
			// values itself, this only stores the callback, which runs only when
			// OnCheatingDetected is called.
			Instance = new ObscuredCheatingDetector { detected = callback };
			isRunning = true;
		}

		public static void StopDetection()
		{
			Instance = null;
			isRunning = false;
		}

		public void OnCheatingDetected()
		{
			if (detected != null) {
				detected();
			}
		}
	}
}
