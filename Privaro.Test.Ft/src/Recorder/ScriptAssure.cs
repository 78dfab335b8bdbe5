using System;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Recorder
{
	/// <summary>
	/// Turns the two sliders of the recognition preferences into the four recognition scores that
	/// playback uses, and back. A score measures how far a candidate object is from the recorded
	/// one (0 is a perfect match). The recognition level runs from 1 (strict) to 5 (tolerant) and
	/// sets three of them: the threshold (a candidate at or under it is taken at once), the last
	/// chance score (taken when the wait for a better one runs out) and the ambiguity gap (two
	/// candidates closer than it are ambiguous). The warning level runs from 1 (fewest warnings)
	/// to 5 (most) and sets the warning score (an object taken with a worse score is logged as a
	/// warning).
	/// </summary>
	public class ScriptAssure
	{
		private static readonly int[] THRESHOLD = { 2500, 5000, 10000, 15000, 20000 };
		private static readonly int[] LAST_CHANCE = { 10000, 20000, 50000, 70000, 100000 };
		private static readonly int[] AMBIGUOUS = { 20000, 15000, 10000, 8000, 5000 };
		private static readonly int[] WARNING = { 100000, 50000, 20000, 10000, 5000 };

		public int RecognitionValue;
		public int WarningValue;
		public int RecogThresholdValue;
		public int RecogLastChanceValue;
		public int RecogAmbiguousValue;
		public int RecogWarningValue;

		private bool recognitionEnabled;
		private bool warningEnabled;

		/// <summary>True when the recognition scores are those of a recognition level.</summary>
		public bool RecognitionEnabled
		{
			get { return recognitionEnabled; }
		}

		/// <summary>True when the warning score is that of a warning level.</summary>
		public bool WarningEnabled
		{
			get { return warningEnabled; }
		}

		/// <summary>Sets the four scores from the two levels (each held to 1 to 5).</summary>
		public void CulculateAdvancedValues()
		{
			int r = Level(RecognitionValue) - 1;
			RecogThresholdValue = THRESHOLD[r];
			RecogLastChanceValue = LAST_CHANCE[r];
			RecogAmbiguousValue = AMBIGUOUS[r];
			RecogWarningValue = WARNING[Level(WarningValue) - 1];
		}

		/// <summary>
		/// Sets the two levels from the four scores. Where the scores are no level's, the level is
		/// the one nearest to them and its slider is not enabled.
		/// </summary>
		public void CulculateStandardValues()
		{
			int r = Nearest(THRESHOLD, RecogThresholdValue);
			recognitionEnabled = THRESHOLD[r] == RecogThresholdValue && LAST_CHANCE[r] == RecogLastChanceValue
				&& AMBIGUOUS[r] == RecogAmbiguousValue;
			RecognitionValue = r + 1;
			int w = Nearest(WARNING, RecogWarningValue);
			warningEnabled = WARNING[w] == RecogWarningValue;
			WarningValue = w + 1;
		}

		/// <summary>What playback warns about at the warning level; "" for a number that is no level.</summary>
		public string GetUserWarning(int number)
		{
			if (number < 1 || number > WARNING.Length)
				return "";
			return Message.Fmt("scriptassure.userwarning", WARNING[number - 1]);
		}

		private static int Level(int value)
		{
			return Math.Max(1, Math.Min(5, value));
		}

		private static int Nearest(int[] scores, int score)
		{
			int nearest = 0;
			for (int i = 1; i < scores.Length; i++)
			{
				if (Math.Abs(scores[i] - score) < Math.Abs(scores[nearest] - score))
					nearest = i;
			}
			return nearest;
		}
	}
}
