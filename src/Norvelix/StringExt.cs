namespace Norvelix {
	public static class StringExt {
		/// <summary>
		/// Ordinal comparison that also takes nulls.
		/// </summary>
		public static bool IsEqual(this string str, string other) {
			return string.Equals(str, other, System.StringComparison.Ordinal);
		}
	}
}
