/*
 * Builds zip archives in memory and reads existing ones, wrapping SharpZipLib for COM clients.
 * Writing is a session: OutZipCreate or OutZipCreateWithPassword opens a ZipOutputStream over a
 * MemoryStream, the OutZipAdd methods append entries, and OutZipSaveToFile or OutZipSaveToStream
 * finishes the archive, copies it out and clears both fields so a new session can start. Reading
 * is a separate session held in inZipFile: an InZipOpen method loads an archive, the list and
 * extract methods walk its entries, and InZipClose releases it. The two sessions use separate
 * fields, so one archive can be read while another is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;

using si.renvilio.net.utils.disk;
using si.renvilio.net.utils.other;

namespace si.renvilio.net.utils.compression.zip {

    [ComVisible(true)]
    [Guid("D9EA69CF-CC41-4C75-8091-830100A23C99")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ZipService : AssemblyResourceLoaderBase, _ZipService {
        /// <summary>
        /// Write-session state: both fields are null between sessions and are set together by the
        /// create methods, and the add methods return null while either one is null.
        /// </summary>
        private MemoryStream outZipMemoryStream;
        private ZipOutputStream outZipOutputStream;
        /// <summary>
        /// Read-session state: it is non-null from a successful open until InZipClose, and every
        /// InZipOpen method refuses to run while it is set.
        /// </summary>
        private ZipFile inZipFile;

        public ZipService() {
        }

        /// <summary>
        /// Returns false without changing anything if a write session is already open, so a pending
        /// archive is not replaced.
        /// </summary>
        public bool OutZipCreate(int zipLevel) {
            if( outZipMemoryStream != null ) return( false );
            if( outZipOutputStream != null ) return( false );

            outZipMemoryStream = new MemoryStream();
            outZipOutputStream = new ZipOutputStream( outZipMemoryStream );
            // zipLevel is passed straight to SharpZipLib's compression level, where 0 only stores
            // and 9 compresses most.
            outZipOutputStream.SetLevel( zipLevel );
            return( true );
        }
        public bool OutZipCreateWithPassword( int zipLevel, string password ) {
            if( outZipMemoryStream != null ) return( false );
            if( outZipOutputStream != null ) return( false );

            outZipMemoryStream = new MemoryStream();
            outZipOutputStream = new ZipOutputStream( outZipMemoryStream );
            outZipOutputStream.SetLevel( zipLevel );
            // Setting Password makes SharpZipLib encrypt each entry written after this point;
            // otherwise this matches OutZipCreate.
            outZipOutputStream.Password = password;
            return( true );
        }

        /// <summary>
        /// Copies one disk file into the open archive and returns the entry name it used, or null
        /// if no session is open, fileName is empty or the file is missing.
        /// </summary>
        public string OutZipAddFile(string rootPath, string relativePath, string fileName) {
            if( outZipMemoryStream == null ) return( null );
            if( outZipOutputStream == null ) return( null );
            if( string.IsNullOrEmpty( fileName ) ) return( null );

            // The disk path is root plus relative path plus name, but the entry name leaves out
            // the root, so the archive keeps only the folder layout below rootPath. Example:
            // rootPath C:\data, relativePath docs and fileName a.txt read C:\data\docs\a.txt and
            // store docs/a.txt.
            string pathFile = Path.Combine( rootPath, Path.Combine( relativePath, fileName ) );
            if( !DiskUtils.FileExists( pathFile ) ) return( null );

            string fileRelativePath = Path.Combine( relativePath, fileName );
            // CleanName converts backslashes to forward slashes and makes the name relative, which
            // is the form zip entry names use.
            fileRelativePath = ZipEntry.CleanName( fileRelativePath );
            FileInfo fileInfo = new FileInfo( pathFile );
            ZipEntry entry = new ZipEntry( fileRelativePath );
            // The entry's time and size come from the file on disk, and both are set before
            // PutNextEntry so the entry header carries them.
            entry.DateTime = fileInfo.LastWriteTime;
            entry.Size = fileInfo.Length;
            outZipOutputStream.PutNextEntry( entry );

            using (FileStream streamFile = File.OpenRead( pathFile )) {
                streamFile.CopyTo( outZipOutputStream );
            }
            // CloseEntry completes this entry so that the next PutNextEntry starts a fresh one.
            outZipOutputStream.CloseEntry();
            return( fileRelativePath );
        }

        /// <summary>
        /// Works like OutZipAddFile but reads from a stream the caller owns, which stays open
        /// afterwards. The stream must support Length and Position, because both are used.
        /// </summary>
        public string OutZipAddStream(string relativePath, string streamName, Stream streamData) {
            if( outZipMemoryStream == null ) return( null );
            if( outZipOutputStream == null ) return( null );
            if( string.IsNullOrEmpty( streamName ) ) return( null );
            if( streamData == null ) return( null );

            string streamRelativePath = Path.Combine( relativePath, streamName );
            streamRelativePath = ZipEntry.CleanName( streamRelativePath );
            ZipEntry entry = new ZipEntry( streamRelativePath );
            // A stream has no timestamp, so the entry gets the current local time.
            entry.DateTime = DateTime.Now;
            entry.Size = streamData.Length;
            // The stream is rewound first so all of it is stored, even if the caller left it at
            // its end after writing.
            streamData.Position = 0;
            outZipOutputStream.PutNextEntry( entry );
            streamData.CopyTo( outZipOutputStream );
            outZipOutputStream.CloseEntry();
            return( streamRelativePath );
        }

        /// <summary>
        /// Finishes the archive, writes it to path\file in place of any existing file, ends the
        /// write session and returns the full output path.
        /// </summary>
        public string OutZipSaveToFile(string path, string file) {
            string fileOut = Path.Combine( path, file );
            // The old file is deleted first because File.OpenWrite does not truncate, so a smaller
            // archive written over a larger file would leave its trailing bytes.
            if( DiskUtils.FileExists( fileOut ) ) DiskUtils.FileDelete( fileOut );
            // Finish writes the central directory into the memory stream, and it must run before
            // the copy; without it the copied bytes are not a readable archive.
            outZipOutputStream.Finish();
            using (FileStream streamFile = File.OpenWrite( fileOut )) {
                outZipMemoryStream.Position = 0;
                outZipMemoryStream.CopyTo( streamFile );
                streamFile.Flush();
            }
            // Both fields are cleared so that OutZipCreate accepts a new session.
            outZipOutputStream.Close();
            outZipOutputStream = null;
            outZipMemoryStream.Close();
            outZipMemoryStream = null;
            return( fileOut );
        }

        /// <summary>
        /// Returns the finished archive as a new MemoryStream that is left positioned at its end,
        /// so callers must reset Position before reading. The write session ends as it does in
        /// OutZipSaveToFile.
        /// </summary>
        public Stream OutZipSaveToStream() {
            MemoryStream streamOut = new MemoryStream();
            outZipOutputStream.Finish();
            outZipMemoryStream.Position = 0;
            outZipMemoryStream.CopyTo( streamOut );
            outZipOutputStream.Close();
            outZipOutputStream = null;
            outZipMemoryStream.Close();
            outZipMemoryStream = null;
            return( streamOut );
        }

        /// <summary>
        /// Opens the archive at path\file for reading, and returns false if a read session is
        /// already open, the name is empty or the file is missing.
        /// </summary>
        public bool InZipOpenFromFile(string path, string file) {
            if( inZipFile != null ) return( false );
            if( string.IsNullOrEmpty( file ) ) return( false );

            string pathFile = Path.Combine( path, file );
            if( !File.Exists( pathFile ) ) return( false );

            inZipFile = new ZipFile( pathFile );
            if( inZipFile == null ) return( false );
            return( true );
        }

        /// <summary>
        /// Works like InZipOpenFromFile but applies the password so encrypted entries can be read.
        /// An empty password is refused.
        /// </summary>
        public bool InZipOpenFromFileWithPassword(string path, string file, string password) {
            if( inZipFile != null ) return( false );
            if( string.IsNullOrEmpty( file ) ) return( false );
            if( string.IsNullOrEmpty( password ) ) return( false );

            string pathFile = Path.Combine( path, file );
            if( !File.Exists( pathFile ) ) return( false );

            inZipFile = new ZipFile( pathFile );
            inZipFile.Password = password;
            if( inZipFile == null ) return( false );
            return( true );
        }

        /// <summary>
        /// Reads the archive from a stream the caller supplies, which must be seekable because
        /// ZipFile looks for the central directory at the end of the data.
        /// </summary>
        public bool InZipOpenFromStream(Stream stream) {
            if( inZipFile != null ) return( false );
            if( stream == null ) return( false );

            inZipFile = new ZipFile( stream );
            if( inZipFile == null ) return( false );
            return( true );
        }

        public bool InZipOpenFromStreamWithPassword(Stream stream, string password) {
            if( inZipFile != null ) return( false );
            if( stream == null ) return( false );
            if( string.IsNullOrEmpty( password ) ) return( false );

            inZipFile = new ZipFile( stream );
            inZipFile.Password = password;
            if( inZipFile == null ) return( false );
            return( true );
        }

        /// <summary>
        /// The array forms exist for COM callers, and each one only converts the result of the
        /// matching List method.
        /// </summary>
        public string[] InZipArrayDirectories() {
            return( InZipListDirectories().ToArray() );
        }
        /// <summary>
        /// Lists the names of entries that are not files, that is, directory entries stored in the
        /// archive; a folder that appears only inside file paths is not listed. It needs an open
        /// read session.
        /// </summary>
        public List<string> InZipListDirectories() {
            List<string> list = new List<string>();
            foreach( ZipEntry entry in inZipFile ) {
                if ( !entry.IsFile ) list.Add( entry.Name );
            }
            return( list );
        }

        public string[] InZipArrayFiles() {
            return( InZipListFiles().ToArray() );
        }
        public List<string> InZipListFiles() {
            List<string> list = new List<string>();
            foreach( ZipEntry entry in inZipFile ) {
                if( entry.IsFile ) list.Add( entry.Name );
            }
            return( list );
        }

        public string[] InZipArrayExtractAllDisk(string rootPath) {
            return( InZipListExtractAllDisk( rootPath ).ToArray() );
        }
        /// <summary>
        /// Extracts every file entry under rootPath and returns the paths written. It returns null
        /// if there is no session or the root is empty, and throws on the first entry that cannot
        /// be extracted, leaving the files already written on disk.
        /// </summary>
        public List<string> InZipListExtractAllDisk(string rootPath) {
            if( inZipFile == null ) return( null );
            if( string.IsNullOrEmpty( rootPath ) ) return( null );

            List<string> list = new List<string>();
            foreach( ZipEntry entry in inZipFile ) {
                if( entry.IsFile ) {
                    string extFile = InZipExtractFileToDisk( rootPath, entry );
                    if( !string.IsNullOrEmpty( extFile ) )
                        list.Add( extFile );
                    else
                        throw(new Exception( "Extract ERROR: " + entry.Name ));
                }
            }
            return( list );
        }
        /// <summary>
        /// Finds the entry whose name matches exactly, which is case-sensitive and uses forward
        /// slashes, and extracts it. It returns null if nothing matches or the match is a
        /// directory.
        /// </summary>
        public string InZipExtractFileToDisk(string rootPath, string zipFileName) {
            if( inZipFile == null ) return( null );
            if( string.IsNullOrEmpty( zipFileName ) ) return( null );

            foreach( ZipEntry entry in inZipFile ) {
                if( entry.Name == zipFileName ) {
                    if( entry.IsFile ) return( InZipExtractFileToDisk( rootPath, entry ) );
                    // The first match decides, so a directory match ends the search with null.
                    break;
                }
            }
            return( null );
        }

        /// <summary>
        /// Writes one file entry to disk under rootPath, recreating its folder path, and returns
        /// the path written. It returns null if there is no session, the entry is not a file, or
        /// the resolved path leaves the root.
        /// </summary>
        public string InZipExtractFileToDisk(string rootPath, ZipEntry entry) {
            if( inZipFile == null ) return( null );
            if( entry == null ) return( null );
            if( !entry.IsFile ) return( null );

            // The normalized root, with a trailing separator, is the boundary every extracted path
            // must stay under. No root means the current directory.
            if( string.IsNullOrEmpty( rootPath ) ) rootPath = ".";
            string baseFullPath = Path.GetFullPath( rootPath.Replace( "/", "\\" ) );
            if( !baseFullPath.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) baseFullPath += Path.DirectorySeparatorChar;

            string fileRelativePath = entry.Name;
            string fileName = entry.Name;

            if( fileRelativePath.Contains( "/" ) ) {
                // The entry name is split at its last slash: docs/sub/a.txt with rootPath out
                // gives the folder out\docs\sub and the file name a.txt.
                fileRelativePath = fileRelativePath.Substring( 0, fileRelativePath.LastIndexOf( "/" ) );
                rootPath = Path.Combine( rootPath, fileRelativePath );
                fileName = fileName.Substring( fileName.LastIndexOf( "/" ) + 1 );
            }
            // Forward slashes from the entry name become backslashes, so the folder check and the
            // folder creation use one separator form.
            rootPath = rootPath.Replace( "/", "\\" );
            fileName = Path.Combine( rootPath, fileName );
            string fullFileName = Path.GetFullPath( fileName );
            // An entry that resolves outside baseFullPath returns null before anything is created
            // or written. Example: rootPath out and entry ../x.txt resolve to x.txt in the current
            // directory, which does not start with the base path ending in out\.
            if( !fullFileName.StartsWith( baseFullPath, StringComparison.OrdinalIgnoreCase ) ) return( null );
            if( !DiskUtils.DirectoryExists( rootPath ) ) DiskUtils.DirectoryCreate( rootPath );

            // As in OutZipSaveToFile, OpenWrite keeps old bytes beyond the new length, so the
            // existing file is removed first.
            if( DiskUtils.FileExists( fileName ) ) DiskUtils.FileDelete( fileName );
            using (Stream inStream = inZipFile.GetInputStream( entry )) {
                using (FileStream outStream = File.OpenWrite( fileName )) {
                    inStream.CopyTo( outStream );
                    outStream.Flush();
                    outStream.Close();
                }
            }

            return( fileName );
        }

        /// <summary>
        /// Looks up the entry by name as InZipExtractFileToDisk does, but decompresses it into
        /// memory.
        /// </summary>
        public MemoryStream InZipExtractFileToStream(string zipFileName) {
            if( inZipFile == null ) return( null );
            if( string.IsNullOrEmpty( zipFileName ) ) return( null );

            foreach( ZipEntry entry in inZipFile ) {
                if( entry.Name == zipFileName ) {
                    if( entry.IsFile ) return( InZipExtractFileToStream( entry ) );
                    break;
                }
            }
            return( null );
        }
        /// <summary>
        /// Returns a MemoryStream holding the whole entry, left positioned at its end, so callers
        /// must rewind it before reading.
        /// </summary>
        public MemoryStream InZipExtractFileToStream(ZipEntry entry) {
            if( inZipFile == null ) return( null );
            if( entry == null ) return( null );

            MemoryStream outStream = null;
            using (Stream inStream = inZipFile.GetInputStream( entry )) {
                outStream = new MemoryStream();
                inStream.CopyTo( outStream );
            }
            return( outStream );
        }

        /// <summary>
        /// Returns true in every case; closing with no open session does nothing, and afterwards an
        /// InZipOpen method can be called again.
        /// </summary>
        public bool InZipClose() {
            if( inZipFile == null ) return( true );
            inZipFile.Close();
            inZipFile = null;
            return( true );
        }
    }
}
