/*
 * Read and Write are separate bits, so ReadWrite (3) equals Read | Write.
 */
using System;

namespace DrariRel {
	[Flags]
	public enum StorageRequestAccess {
		None = 0,
		Read = 1,
		Write = 2,
		ReadWrite = 3
	}
}
