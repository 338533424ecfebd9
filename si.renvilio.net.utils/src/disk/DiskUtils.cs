/*
 * Thin static wrappers over System.IO file and directory calls, used by the zip and email code.
 */
using System.Collections.Generic;
using System.IO;

namespace si.renvilio.net.utils.disk {
    public static class DiskUtils {
        public static bool DirectoryExists(string path) {
            return( Directory.Exists( path ) );
        }

        /// <summary>
        /// Returns true whenever no exception is thrown, and an existing directory is left as it
        /// is.
        /// </summary>
        public static bool DirectoryCreate(string path) {
            if( !DirectoryExists( path ) )
                Directory.CreateDirectory( path );
            return( true );
        }

        /// <summary>
        /// Deletes the directory with all its contents, and a missing directory is not treated as
        /// an error.
        /// </summary>
        public static bool DirectoryDelete(string path) {
            if( DirectoryExists( path ) )
                Directory.Delete( path, true );
            return( true );
        }

        public static void FileDelete( string path ) {
            File.Delete( path );
        }

        public static bool FileExists( string path ) {
            return( File.Exists( path ) );
        }

        /// <summary>
        /// Enumerates lazily and lists only top-level files, in no guaranteed order.
        /// </summary>
        public static IEnumerable<string> FileList( string path ) {
            return( Directory.EnumerateFiles( path ) );
        }
    }
}
