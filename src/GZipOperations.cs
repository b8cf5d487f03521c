/*
 * Packs a file into a container and unpacks it again. The container holds a four-byte block (two
 * fixed signature bytes and a big-endian header length), then the caller's header bytes, then a
 * GZip stream holding the file's 16-byte MD5 digest followed by the file itself. GZipCompress
 * writes this layout and GZipDecompress skips the block and header, inflates the stream and writes
 * out what follows the digest. Both return false on failure and print caught exceptions to the
 * console.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Alteza.Tests")]

class GZipOperations
{
    private class zipHeader
    {
        public int subHeaderSize;
        public int getHeaderLength()
        {
            // With the constructors' value of 2 * sizeof(int) = 8, this returns 12.
            return subHeaderSize + 4;
        }
    };
    private zipHeader header;
    private bool ShowMessageBox;
    #region Constructors

    //input builds header for huffman
    public GZipOperations(bool ShowMsgBox)
    {
        header = new zipHeader();
        //depends on what memebers of zipHeader are
        header.subHeaderSize = 2 * sizeof(int);
        ShowMessageBox = ShowMsgBox;

    }

    //constructor without input. will have null constructor
    public GZipOperations()
    {
        header = new zipHeader();
        //depends on what memebers of zipHeader are
        header.subHeaderSize = 2 * sizeof(int);
        ShowMessageBox = true;
    }
    #endregion



    #region GZip Functions

    /// <summary>
    /// Reads chunks of up to 100 bytes at growing offsets until Read returns 0, and returns the
    /// total. The buffer must leave 100 bytes free past the final offset: a 250-byte stream reads
    /// 100, 100 and 50, then asks for 100 more at offset 250, so it needs at least 350 bytes.
    /// </summary>
    public static int ReadAllBytesFromStream(Stream stream, byte[] buffer)
    {
        int bytesRead;
        int nTotalBytesRead = 0;
        int CurBuffSize = 0;
        //Number of bytes read before returning
        bytesRead = stream.Read(buffer, 0, 100);
        while (bytesRead != 0)
        {
            nTotalBytesRead = bytesRead + nTotalBytesRead;

            CurBuffSize = bytesRead + CurBuffSize;

            bytesRead = stream.Read(buffer, nTotalBytesRead, 100);


        };

        return CurBuffSize;

    }

    public bool GZipCompress(string infilename, string outfilename, byte[] fileHeader)
    {
        FileStream compressedFileStream = File.Create(outfilename);
        FileStream outFile = null;
        try
        {
            outFile = new FileStream(infilename,
                    FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] file = new byte[outFile.Length];
            // The whole input is read in one call, and a short read gives false with an empty
            // output file.
            if (outFile.Read(file, 0, file.Length) != file.Length)
            {
                outFile.Close();
                return false;
            }
            byte[] buf = new byte[4];
            buf[0] = 0x0a;
            buf[1] = 0x11;
            // The header length is stored big-endian in two bytes, so a 300-byte header gives 1
            // and 44; lengths above 65535 lose their high bits.
            buf[2] = (byte)(fileHeader.Length / 256);
            buf[3] = (byte)(fileHeader.Length % 256);
            compressedFileStream.Write(buf, 0, buf.Length); // put the file signature
            compressedFileStream.Write(fileHeader, 0, fileHeader.Length);

            // leaveOpen is true, so closing outStream writes the GZip trailer without closing
            // compressedFileStream, which is closed separately.
            GZipStream outStream = new GZipStream(compressedFileStream, CompressionMode.Compress, true);

            byte[] Checksum1 = new byte[16]; // buffer for storing checksum
            // The digest covers only the original file bytes; the firmware form's ImportFile
            // compares bytes 0–15 against the hash of the rest.
            Checksum1 = new MD5CryptoServiceProvider().ComputeHash(file, 0, file.Length);

            byte[] dataOut = new byte[Checksum1.Length + file.Length];
            // add the file checksum at the start of the file, this will verify it correct decompressing at update
            int ix;

            for (ix = 0; ix < Checksum1.Length; ix++)
            {
                dataOut[ix] = Checksum1[ix];
            }
            for (int i = Checksum1.Length; i < dataOut.Length; i++)
            {
                dataOut[i] = file[i - Checksum1.Length];
            }

            outStream.Write(dataOut, 0, dataOut.Length);


            outStream.Close();

            outFile.Close();
            compressedFileStream.Close();
            return true;



        }

        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
        finally
        {
            if (outFile != null)
                outFile.Close();
            compressedFileStream.Close();
        }
        return false;
    }


    public bool GZipDecompress(string infilename, string outfilename)
    {
        FileStream compressedFileStream = new FileStream(infilename, FileMode.Open, FileAccess.Read);
        FileStream Extracted = File.Create(outfilename);
        try
        {

            Byte[] buffer = null;
            buffer = new byte[2];
            compressedFileStream.Read(buffer, 0, 2);
            if ((buffer[0] == 0x0a) && (buffer[1] == 0x11))
            {
                compressedFileStream.Read(buffer, 0, 2);
                int bufferLen = buffer[0] * 256 + buffer[1];
                // The header is skipped by moving Position rather than reading it, which needs a
                // seekable stream.
                compressedFileStream.Position = compressedFileStream.Position + bufferLen;



                GZipStream sourceStream = new GZipStream(compressedFileStream, CompressionMode.Decompress);
                MemoryStream data = new MemoryStream();
                sourceStream.CopyTo(data);
                int totBufferLen = (int)data.Length;

                // GetBuffer can be longer than the data, so only totBufferLen - 16 bytes from
                // offset 16 are written, dropping the digest; inflated data under 16 bytes throws
                // and returns false.
                Extracted.Write(data.GetBuffer(), 16, totBufferLen - 16);
                sourceStream.Close();
                Extracted.Close();
                return true;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
        finally
        {
            compressedFileStream.Close();
            Extracted.Close();
        }
        // Reached on a wrong signature or any exception, leaving the created output file empty or
        // partly written.
        return false;




    }

    #endregion
}
