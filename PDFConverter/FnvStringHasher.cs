/*
 * Computes the standard 32-bit FNV-1a hash of a string, XORing in each character before
 * multiplying by the FNV prime, through non-inlined length and character helpers.
 */
using System.Runtime.CompilerServices;
internal sealed class FnvStringHasher
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static uint ComputeStringHash(string text)
	{
		// A null string hashes to 0 without entering the loop.
		uint hash = 0;
		if (text != null)
		{
			hash = 0x811c9dc5;
			for (int index = 0; index < GetStringLength(text); index++)
			{
				hash = (GetCharAt(text, index) ^ hash) * 16777619u;
			}
		}

		return hash;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static char GetCharAt(object text, int index)
	{
		return ((string)text)[index];
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int GetStringLength(object text)
	{
		return ((string)text).Length;
	}
}
