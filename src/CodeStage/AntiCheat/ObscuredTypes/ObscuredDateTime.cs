/*
 * Stores a DateTime only in encrypted form, as a long made by ObscuredLong from DateTime.ToBinary
 * under an int key, and decrypts it on every read. New encryptions use a static key. Each instance
 * remembers the key its own value was encrypted with, so the value stays readable after
 * SetNewCryptoKey until ApplyNewCryptoKey or GetEncrypted moves it to the new key. Every
 * conversion, operator and override goes through InternalDecrypt, which also sets up a
 * default-constructed instance on first read. While ObscuredCheatingDetector is running, instances
 * also keep a plain copy of the value, and a mismatch on read is reported to the detector.
 */
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	#region datetime
	/// <summary>
	/// Use it instead of regular DateTime for any cheating-sensitive values.
	/// </summary>
	/// Common usage:
	/// <code>
	/// // use as DateTime, just define variable with needed name like this:
	/// ObscuredDateTime obscuredDateTimeVar;
	///
	/// // you can assign DateTime variable to ObscuredDateTime
	/// obscuredDateTimeVar = DateTime.Now;
	///
	/// // or ObscuredDateTime to DateTime
	/// DateTime dateTimeVar = obscuredDateTimeVar;
	///
	/// // or make some maths
	/// obscuredDateTimeVar = DateTime.Now.AddMinutes(30);
	///
	/// // you can clip values between certain diapason using provided helper method
	/// ObscuredDateTime.Clip(ref obscuredDateTimeVar, DateTime.MinValue, DateTime.MaxValue);
	///
	/// // you can get the encrypted value to save it
	/// RawEncryptedDateTime encryptedDTValue = obscuredDateTimeVar.GetEncrypted();
	///
	/// // set new crypto key to exising instance, usually you don't need this method at all
	/// obscuredDateTimeVar.ApplyNewCryptoKey();</code>
	[Serializable]
	public struct ObscuredDateTime
	{
		/// <summary>
		/// Key used for every new encryption; SetNewCryptoKey replaces it. Existing instances keep
		/// the key in their currentCryptoKey until they are re-encrypted.
		/// </summary>
		private static int cryptoKey = 120207;

		/// <summary>
		/// Key that hiddenValue was actually encrypted with; it can lag behind cryptoKey after
		/// SetNewCryptoKey.
		/// </summary>
		private int currentCryptoKey;
		private RawEncryptedDateTime hiddenValue;
		/// <summary>
		/// Plain copy of the value, filled only while ObscuredCheatingDetector is running.
		/// DateTime.MinValue means no copy is recorded, and InternalDecrypt skips the check in that
		/// case.
		/// </summary>
		private DateTime fakeValue;
		/// <summary>
		/// False for a default-constructed struct, whose hiddenValue was never encrypted;
		/// InternalDecrypt uses this flag to encrypt DateTime.MinValue on first read.
		/// </summary>
		private bool inited;

		/// <summary>
		/// This structure stores encrypted binary form of DateTime.
		/// </summary>
		public struct RawEncryptedDateTime
		{
			/// <summary>
			/// Holds the encrypted DateTime.ToBinary result. The explicit operators below copy this
			/// long to and from a DateTime without applying any key, so casting an encrypted value
			/// does not give back the stored date.
			/// </summary>
			internal long binary;

			private RawEncryptedDateTime(long binvalue)
			{
				binary = binvalue;
			}

			/// <summary>Converts RawEncryptedDateTime to DateTime without decryption.</summary>
			public static explicit operator DateTime(RawEncryptedDateTime value)
			{
				return DateTime.FromBinary(value.binary);
			}

			/// <summary>Converts DateTime to RawEncryptedDateTime without encryption.</summary>
			public static explicit operator RawEncryptedDateTime(DateTime value)
			{
				return new RawEncryptedDateTime(value.ToBinary());
			}
		}

		/// <summary>
		/// Sets new crypto key for all ObscuredDateTimes.
		/// </summary>
		/// <param name="newKey">New crypto key.</param>
		/// Note: new key will be applied only when ObscuredDateTime values change.
		/// If you want instantly apply new key to the particular ObscuredDateTime do ObscuredDateTime.ApplyNewCryptoKey();
		public static void SetNewCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// Changes obscured value encryption key.
		/// </summary>
		/// May be used occasionally to make it harder to crack using Cheat Engine and similar tools.
		/// Be cautious about using in for already released games as if you'll lose your current key (for example by source code leakage),
		/// you'll face with usability problems with backward compatibility on migration to new key.
		public void ApplyNewCryptoKey()
		{
			// Re-encrypts only when the stored key differs from the static one. For example, after
			// SetNewCryptoKey(newKey) it decrypts with the old currentCryptoKey, encrypts with
			// newKey and records newKey, so a second call does nothing.
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = Encrypt(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Wraps a value assumed to be already encrypted with the current static key. fakeValue
		/// starts as MinValue, so no cheating check runs until a caller sets a plain copy.
		/// </summary>
		private ObscuredDateTime(RawEncryptedDateTime encrypted)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = encrypted;
			fakeValue = initialFakeValue;
			inited = true;
		}

		private static readonly DateTime initialFakeValue = DateTime.MinValue;

		/// <summary>
		/// Encrypts provided value with the current crypto key.
		/// </summary>
		/// <param name="value">Source value</param>
		/// <returns>Encrypted value</returns>
		public static RawEncryptedDateTime Encrypt(DateTime value)
		{
			return Encrypt(value, 0);
		}

		/// <summary>
		/// Encrypts provided value with provided key.
		/// </summary>
		/// <param name="value">Source value</param>
		/// <param name="key">Encryption key, if you pass 0 - the current crypto key will be used</param>
		/// <returns>Encrypted value</returns>
		public static RawEncryptedDateTime Encrypt(DateTime value, int key)
		{
			// A key of 0 always stands for the static key, so 0 can never be used as an explicit
			// key.
			if (key == 0) key = cryptoKey;
			RawEncryptedDateTime result;
			result.binary = ObscuredLong.Encrypt(value.ToBinary(), key);
			return result;
		}

		/// <summary>
		/// Decrypts provided value with the current crypto key.
		/// </summary>
		/// <param name="value">Value to decrypt.</param>
		/// <returns>Decrypted value.</returns>
		public static DateTime Decrypt(RawEncryptedDateTime value)
		{
			return Decrypt(value, 0);
		}

		/// <summary>
		/// Decrypts provided value with provided key.
		/// </summary>
		/// <param name="value">Value to decrypt</param>
		/// <param name="key">Decryption key, if you pass 0 - the current crypto key will be used</param>
		/// <returns>Decrypted value</returns>
		public static DateTime Decrypt(RawEncryptedDateTime value, int key)
		{
			if (key == 0) key = cryptoKey;
			DateTime decrypted = DateTime.FromBinary(ObscuredLong.Decrypt(value.binary, key));
			return decrypted;
		}

		/// <summary>Returns encrypted representation of value you'd like to keep.</summary>
		public RawEncryptedDateTime GetEncrypted()
		{
			// Moves the value to the current static key first, so the returned raw value can later
			// be read with Decrypt(raw) or Decrypt(raw, 0).
			ApplyNewCryptoKey();
			return hiddenValue;
		}

		/// <summary>
		/// Sets internal ObscuredDateTime value with encrypted one.
		/// </summary>
		/// <param name="encrypted">Previously encrypted value.</param>
		public void SetEncrypted(RawEncryptedDateTime encrypted)
		{
			// The raw value is stored without re-encryption, as encrypted with the current static key.
			hiddenValue = encrypted;
			currentCryptoKey = cryptoKey;
			inited = true;

			if (ObscuredCheatingDetector.isRunning)
				fakeValue = InternalDecrypt();
		}

		private DateTime InternalDecrypt()
		{
			// A default(ObscuredDateTime) has all fields zero, so it is given an encrypted
			// DateTime.MinValue here and reads as MinValue. Operators receive the struct by value,
			// so this setup lasts only when the method is called on a stored variable.
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = Encrypt(initialFakeValue, cryptoKey);
				fakeValue = initialFakeValue;
				inited = true;
			}

			// Both branches end up using currentCryptoKey, which is the key the value was
			// encrypted with and not necessarily the present static key.
			int key = cryptoKey;
			if (currentCryptoKey != cryptoKey)
				key = currentCryptoKey;

			DateTime decrypted = DateTime.FromBinary(ObscuredLong.Decrypt(hiddenValue.binary, key));
			// Reports cheating when a plain copy is recorded and differs from the decrypted value;
			// when the copy is MinValue nothing is compared.
			if (ObscuredCheatingDetector.isRunning)
			{
				if (fakeValue != DateTime.MinValue && decrypted != fakeValue) ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}

			return decrypted;
		}
		#region type-specific overrides

		/// <summary>Returns a value indicating whether the decrypted DateTime is equivalent to a specified other object.</summary>
		/// <param name="other">An object to compare to the decrypted DateTime.</param>
		/// <returns>true if obj is a DateTime or ObscuredDateTime and represents the same value; otherwise, false.</returns>
		public override bool Equals(object other)
		{
			return InternalDecrypt().Equals(other is ObscuredDateTime ? ((ObscuredDateTime)other).InternalDecrypt() : other);
		}

		/// <summary>Returns the hash code for the DateTime or ObscuredDateTime.</summary>
		public override int GetHashCode()
		{
			// Uses the decrypted DateTime's hash, consistent with the == operators, which also
			// compare decrypted values.
			return InternalDecrypt().GetHashCode();
		}

		/// <summary>Converts the value of the current DateTime or ObscuredDateTime object to its equivalent string representation by using the formatting conventions of the current culture.</summary>
		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		/// <summary>Converts the value of the current DateTime or ObscuredDateTime object to its equivalent string representation by using the specified format for its output.</summary>
		/// <param name="format">A DateTime format string.</param>
		public string ToString(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		/// <summary>Converts the value of the current DateTime or ObscuredDateTime object to its equivalent string representation by using the specified format and culture-specific format information for its output.</summary>
		/// <param name="format">A DateTime format string.</param>
		/// <param name="provider">An object that supplies culture-specific formatting information about this instance.</param>
		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}
		#endregion
		#region custom methods

		/// <summary>Converts the value of the current DateTime or ObscuredDateTime object to the local time. Note: implicitly converts result back to ObscuredDateTime to keep it safe.</summary>
		public ObscuredDateTime ToLocalTime()
		{
			// The DateTime result goes back through the implicit operator, so it is re-encrypted
			// with the current static key.
			return InternalDecrypt().ToLocalTime();
		}

		/// <summary>Clamps provided ObscuredDateTime between provided DateTimes.</summary>
		public static ObscuredDateTime Clip(ref ObscuredDateTime value, DateTime min, DateTime max)
		{
			// Both comparisons convert value implicitly to DateTime. For example, with min 10:00
			// and max 12:00, 09:30 becomes 10:00 and 13:00 becomes 12:00, and each assignment
			// re-encrypts. The ref value is updated and also returned.
			if (value < min)
				value = min;
			else if (value > max)
				value = max;

			return value;
		}
		#endregion
		#region operators

		/// <summary>Creates obscured ObscuredDateTime from DateTime.</summary>
		public static implicit operator ObscuredDateTime(DateTime value)
		{
			// Always encrypts with the static key. The private constructor leaves fakeValue at
			// MinValue, so a plain copy is kept only while the detector is running.
			ObscuredDateTime obscured = new ObscuredDateTime(Encrypt(value, cryptoKey));
			if (ObscuredCheatingDetector.isRunning)
				obscured.fakeValue = value;

			return obscured;
		}

		/// <summary>Extracts DateTime from ObscuredDateTime.</summary>
		public static implicit operator DateTime(ObscuredDateTime value)
		{
			return value.InternalDecrypt();
		}

		/// <summary>Adds TimeSpan to ObscuredDateTime.</summary>
		public static ObscuredDateTime operator +(ObscuredDateTime a, TimeSpan b)
		{
			// The DateTime sum is re-encrypted with the static key by the implicit conversion.
			// DateTime addition throws ArgumentOutOfRangeException if the result would pass
			// MaxValue.
			return a.InternalDecrypt() + b;
		}

		/// <summary>Returns the time interval between two ObscuredDateTimes.</summary>
		public static TimeSpan operator -(ObscuredDateTime a, ObscuredDateTime b)
		{
			return (a.InternalDecrypt() - b.InternalDecrypt());
		}

		/// <summary>Returns the time interval between DateTime and ObscuredDateTime.</summary>
		public static TimeSpan operator -(DateTime a, ObscuredDateTime b)
		{
			return (a - b.InternalDecrypt());
		}

		/// <summary>Returns the time interval between ObscuredDateTime and DateTime.</summary>
		public static TimeSpan operator -(ObscuredDateTime a, DateTime b)
		{
			return (a.InternalDecrypt() - b);
		}
		#endregion
		#region comparison operators

		/// <summary>Tests left ObscuredDateTime for equality to right ObscuredDateTime.</summary>
		public static bool operator ==(ObscuredDateTime lhs, ObscuredDateTime rhs)
		{
			// Compares decrypted values, so two instances encrypted under different keys are still
			// equal when they hold the same date.
			return lhs.InternalDecrypt() == rhs.InternalDecrypt();
		}

		/// <summary>Tests left DateTime for equality to right ObscuredDateTime.</summary>
		public static bool operator ==(DateTime lhs, ObscuredDateTime rhs)
		{
			return lhs == rhs.InternalDecrypt();
		}

		/// <summary>Tests left ObscuredDateTime for equality to right DateTime.</summary>
		public static bool operator ==(ObscuredDateTime lhs, DateTime rhs)
		{
			return lhs.InternalDecrypt() == rhs;
		}

		/// <summary>Tests left ObscuredDateTime for non-equality to right ObscuredDateTime.</summary>
		public static bool operator !=(ObscuredDateTime lhs, ObscuredDateTime rhs)
		{
			return lhs.InternalDecrypt() != rhs.InternalDecrypt();
		}

		/// <summary>Tests left DateTime for non-equality to right ObscuredDateTime.</summary>
		public static bool operator !=(DateTime lhs, ObscuredDateTime rhs)
		{
			return lhs != rhs.InternalDecrypt();
		}

		/// <summary>Tests left ObscuredDateTime for non-equality to right DateTime.</summary>
		public static bool operator !=(ObscuredDateTime lhs, DateTime rhs)
		{
			return lhs.InternalDecrypt() != rhs;
		}

		#endregion
	}
	#endregion

}
