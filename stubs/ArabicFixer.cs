// Stand-in for ArabicSupport (ArabicSupport.ArabicFixer), which no served package provides: a small
// working replacement. It joins Arabic letters into their contextual presentation forms (Unicode's
// Arabic Presentation Forms-B, with the lam-alef ligatures) and orders the line for a left-to-right text
// renderer. Text without Arabic letters passes unchanged.
using System;
using System.Linq;
using System.Text;

namespace ArabicSupport {
	public static class ArabicFixer {
		// The letters in the order of their forms from U+FE80, each with its count of forms: 4 joins on both
		// sides (isolated, final, initial, medial), 2 joins only the letter before it, 1 joins neither.
		private const string Letters = "ءآأؤإئابةتثجحخدذرزسشصضطظعغفقكلمنهوىي";
		private const string FormCounts = "122224242444442222444444444444444224";
		private const string LamAlefs = "آأإا";

		public static string Fix(string str) {
			if (!str.Any(c => Letters.IndexOf(c) >= 0)) {
				return str;
			}
			var shaped = new StringBuilder();
			for (int i = 0; i < str.Length; ++i) {
				char c = str[i];
				int letter = Letters.IndexOf(c);
				if (letter < 0) {
					shaped.Append(c);
					continue;
				}
				bool joinsBefore = i > 0 && Forms(str[i - 1]) == 4;
				if (c == 'ل' && i + 1 < str.Length && LamAlefs.IndexOf(str[i + 1]) >= 0) {
					shaped.Append((char)(0xFEF5 + 2 * LamAlefs.IndexOf(str[++i]) + (joinsBefore ? 1 : 0)));
					continue;
				}
				bool joinsAfter = Forms(c) == 4 && i + 1 < str.Length && Forms(str[i + 1]) > 1;
				int form = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
				shaped.Append((char)(0xFE80 + FormCounts.Take(letter).Sum(n => n - '0') + form));
			}
			// Right to left: the line is reversed, and each run of left-to-right characters put back in order.
			char[] line = shaped.ToString().Reverse().ToArray();
			for (int start = 0; start < line.Length; ++start) {
				int end = start;
				while (end < line.Length && char.IsAscii(line[end]) && char.IsLetterOrDigit(line[end])) {
					++end;
				}
				Array.Reverse(line, start, end - start);
				start = end;
			}
			return new string(line);
		}

		private static int Forms(char c) {
			int letter = Letters.IndexOf(c);
			return letter < 0 ? 0 : FormCounts[letter] - '0';
		}
	}
}
