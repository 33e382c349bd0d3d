/*
 * Deletes the request's file, then reports success or the caught exception.
 */
using System; using System.IO;

namespace DrariRel { public class StandaloneDeleteStorageRequest : StorageRequest {

public StandaloneDeleteStorageRequest( string filePath, StorageRequestAccess access )
	: base( filePath, access )
{}

protected override void OnUpdate() {
	try {
		// A missing file in an existing folder doesn't throw, so it reports success.
		File.Delete( FilePath );
		Success();
	} catch ( Exception e ) { Fail( e ); }
}

}}
