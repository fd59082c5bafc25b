using System;
using System.Text;
using System.IO;

namespace Encryption
{
    /// <summary>
    /// Encodes each character as two bytes, or four when it needs more than nine bits. The
    /// per-character keys are stored inside the bytes, so decoding needs only the file.
    /// </summary>
    class BELTALOREncryption
    {
        //Decrypt a file contents encrypted by EncryptFile
        public bool DecryptFile(ref string FileContent, string SourcePath)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                //Read the file content
                byte[] fileContent = File.ReadAllBytes(SourcePath);
                int highByte = 0;
                // Reads two bytes per step. A file with an odd byte count reads past the end and
                // returns false through the catch. An empty file gives an empty string.
                for (int i = 0; i < fileContent.Length; )
                {
                    byte b1 = fileContent[i++];
                    byte modulusKey = (byte)(b1 >> 5);
                    byte b2 = fileContent[i++];
                    // Bits 4-12 of the pair hold the value plus the key. Example: 'A' (65) with
                    // key 2 and random 5 gives 0x4435; b1 0x44 yields key 2, then (4<<4)+3 = 67,
                    // minus 2 = 65.
                    int originalChar = (((b1 & 31) << 4) + ((b2 >> 4 & 15))) - modulusKey;
                    //Modulus key 0 holds the high byte of a character above nine bits, whose low byte follows
                    if (modulusKey == 0) { highByte = originalChar << 8; continue; }
                    sb.Append((char)(highByte + originalChar));
                    // highByte applies only to the one character that follows its marker pair.
                    highByte = 0;
                }
                //Send decoded content
                FileContent = sb.ToString();
                return true;
            }
            catch { return false; }
        }
        //File content is encoded with only its contents.
        //File can be renamed or moved without disrupting the content from being recovered. (ModulusKeys which are used as the only keys are contained in the file)
        public bool EncryptFile(ref string FileContent, string DestinationPath)
        {
            int i;
            byte modulusKey, randomChar;
            // Four bytes per character is the most any character takes; the array is trimmed to
            // outputStart before writing.
            byte[] outputChars = new byte[FileContent.Length * 4];
            int newChar;
            int outputStart;
            Random objRand = new Random();

            outputStart = 0;
            for (i = 0; i < FileContent.Length; i++)
            {
                //Create encryption keys
                modulusKey = (byte)objRand.Next(1, 3);
                // The key above is 1 or 2 and this nibble is 1 to 14. The key is never 0, which
                // leaves 0 free as the high-byte marker.
                randomChar = (byte)objRand.Next(1, 15);
                int charValue = FileContent[i];
                //A character above nine bits goes first as its high byte, under modulus key 0, then as its low byte
                if (charValue + modulusKey > 511)
                {
                    // The high byte is at most 255, so shifted by 4 it stays below bit 13 and the
                    // top three bits read as key 0.
                    newChar = ((charValue >> 8) << 4) | (randomChar & 0xF);
                    outputChars[outputStart++] = (byte)((newChar >> 8) & 0xFF);
                    outputChars[outputStart++] = (byte)(newChar & 0xFF);
                    // The low byte plus the key is at most 257, so it always fits the nine-bit
                    // field.
                    charValue &= 0xFF;
                }
                //Apply octet to character
                //Meta:  111  (modulus key)  (char value + modulus key)   2222    (random value)
                newChar = ((modulusKey << 13) & 0xE000) | ((charValue + modulusKey) << 4) | (randomChar & 0xF);
                //Apply data to outputchared
                outputChars[outputStart++] = (byte)((newChar >> 8) & 0xFF);
                outputChars[outputStart++] = (byte)(newChar & 0xFF);
            }
            //Save file
            Array.Resize(ref outputChars, outputStart);
            try { File.WriteAllBytes(DestinationPath, outputChars); }
            catch { return false; }
            return true;
        }
    }
}
