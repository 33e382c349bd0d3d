/*
 * Declares a platform storage module that loads, saves and deletes named files as bytes or text,
 * returning a StorageRequest per call.
 */
namespace DrariRel {
	public interface IPlatformStorageModule : IPlatformModule {
		bool Available { get; }
		bool IsBusy { get; }
		bool IsLoading { get; }
		bool IsSaving { get; }
		StorageRequest LoadBytes(string filename);
		StorageRequest LoadText(string filename);
		StorageRequest SaveBytes(string filename, byte[] data);
		StorageRequest SaveText(string filename, string text);
		StorageRequest Delete(string filename);
	}
}
