/// <summary>
/// Computes a 32-bit FNV-1a hash of a string's UTF-16 chars, returning 0 for null.
/// </summary>
internal sealed class StringHasher {
	private const uint FNV1Prime = 16777619;

	static internal uint ComputeStringHash(string s) {
		uint ret = default(uint);
		if (s != null) {
			ret = 2166136261;
			for (int i = 0; i < s.Length; i++) {
				ret = (s[i] ^ ret) * FNV1Prime;
			}
		}
		return ret;
	}
}
