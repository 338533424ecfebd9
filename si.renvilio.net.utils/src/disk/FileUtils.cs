/*
 * Converts text between code pages and writes it to disk for COM callers. The Save methods either
 * encode a string in a source code page or read a file's raw bytes, convert them to the target
 * encoding, which is UTF-8 unless dstCP is given, and write the result. The two Utf8Vb6 methods
 * pair UTF-8 on disk with code page 1250 in memory. Every method catches all exceptions and
 * reports failure as false or null instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace si.renvilio.net.utils.disk {
    [ComVisible(true)]
    [Guid("B1A3038D-B2B4-47F3-83FB-14D82AE39D92")]
    [ClassInterface(ClassInterfaceType.None)]
    public class FileUtils : _FileUtils {
        /// <summary>
        /// The string is encoded in srcCP before it is converted, so characters that srcCP cannot
        /// represent are already replaced before the UTF-8 output is produced.
        /// </summary>
        public bool FileSaveWithSrcEncoding( string file, string data, string srcCP ) {

            try {
                // srcCP is a code page name passed to Encoding.GetEncoding; an unknown name
                // throws, and the method then returns false.
                Encoding srcEnc = Encoding.GetEncoding( srcCP );
                Encoding dstEnc = Encoding.UTF8;
                byte[] inputBuffer = srcEnc.GetBytes( data );
                byte[] outputBuffer = Encoding.Convert( srcEnc, dstEnc, inputBuffer );
                // WriteAllBytes creates or overwrites the file, and no byte order mark is added
                // because only the converted bytes are written.
                File.WriteAllBytes( file, outputBuffer );
            } catch {
                return( false );
            }
            return( true );
        }

        public bool FileSaveWithSrcDstEncoding( string file, string data, string srcCP, string dstCP ) {
            try {
                Encoding srcEnc = Encoding.GetEncoding( srcCP );
                Encoding dstEnc = Encoding.GetEncoding( dstCP );
                byte[] inputBuffer = srcEnc.GetBytes( data );
                byte[] outputBuffer = Encoding.Convert( srcEnc, dstEnc, inputBuffer );
                File.WriteAllBytes( file, outputBuffer );
            } catch {
                return( false );
            }
            return( true );
        }

        /// <summary>
        /// Reads the bytes of fileIn as srcCP text and writes them to fileOut as UTF-8. fileOut may
        /// be the same as fileIn, because the whole file is read before anything is written.
        /// </summary>
        public bool FileSaveAsWithSrcEncoding( string fileIn, string fileOut, string srcCP ) {

            try {
                Encoding srcEnc = Encoding.GetEncoding( srcCP );
                Encoding dstEnc = Encoding.UTF8;

                byte[] inputBuffer = File.ReadAllBytes( fileIn );
                byte[] outputBuffer = Encoding.Convert( srcEnc, dstEnc, inputBuffer );

                File.WriteAllBytes( fileOut, outputBuffer );
            } catch {
                return( false );
            }

            return( true );
        }

        public bool FileSaveAsWithSrcDstEncoding( string fileIn, string fileOut, string srcCP, string dstCP ) {
            try {
                Encoding srcEnc = Encoding.GetEncoding( srcCP );
                Encoding dstEnc = Encoding.GetEncoding( dstCP );

                byte[] inputBuffer = File.ReadAllBytes( fileIn );
                byte[] outputBuffer = Encoding.Convert( srcEnc, dstEnc, inputBuffer );

                File.WriteAllBytes( fileOut, outputBuffer );
            } catch {
                return( false );
            }
            return( true );
        }

        /// <summary>
        /// Reads a UTF-8 file and returns its text after a round trip through code page 1250, so
        /// characters outside that code page come back replaced. It returns null on any error.
        /// </summary>
        public string FileReadUtf8Vb6( string file ) {
            string data = "";

            try {
                Encoding dstEnc = Encoding.GetEncoding( 1250 );
                byte[] inputBufferUTF8 = File.ReadAllBytes( file );
                string textInUTF8 = Encoding.UTF8.GetString( inputBufferUTF8 );

                byte[] outputBufferA = Encoding.Convert( Encoding.UTF8, dstEnc, Encoding.UTF8.GetBytes( textInUTF8 ) );
                data = dstEnc.GetString( outputBufferA );
            } catch {
                return( null );
            }

            return( data );
        }

        /// <summary>
        /// The reverse of FileReadUtf8Vb6: the text is encoded in code page 1250 first and then
        /// written as UTF-8 bytes.
        /// </summary>
        public bool FileWriteUtf8Vb6( string file, string data ) {

            try {
                Encoding srcEnc = Encoding.GetEncoding( 1250 );
                Encoding dstEnc = Encoding.UTF8;

                byte[] inputBuffer = srcEnc.GetBytes( data );
                byte[] outputBuffer = Encoding.Convert( srcEnc, dstEnc, inputBuffer );
                File.WriteAllBytes( file, outputBuffer );
            } catch {
                return( false );
            }
            return( true );
        }
    }
}
