using System;
using System.Collections.Generic;
using System.Text;

namespace LannoRix.CubeMon.Games.CubeEngineBase {
    /// <summary>
    /// decodes the Cube protocol responses from a given buffer
    /// </summary>
    public class EnetDecoder {
        /// <summary>
        /// the input buffer
        /// </summary>
        protected byte[] buf;

        /// <summary>
        /// the cursor (pointer to the current position in the buffer)
        /// </summary>
        protected int cursor = 0;
        /// <summary>
        /// gets the next byte from the input buffer
        /// </summary>
        /// <returns>the byte at the cursor position</returns>
        protected virtual byte NextByte() { return buf[cursor++]; }

        /// <summary>
        /// denotes whether the last read operation has jumped behind the end of the buffer (or is not set at all)
        /// </summary>
        protected bool endOfBuffer = false;
        /// <summary>
        /// denotes whether the last read operation has jumped behind the end of the buffer (or is not set at all)
        /// </summary>
        public bool EndOfBuffer { get { return endOfBuffer; } }

        /// <summary>
        /// constructs a new decoder
        /// </summary>
        /// <param name="buf">the input buffer</param>
        public EnetDecoder(byte[] buf) {
            this.buf = buf;
        }

        /// <summary>
        /// fetches the next four bytes of 'compressed' integer
        /// </summary>
        /// <returns>an integer or 0 if there is nothing left in the input buffer</returns>
        public virtual int GetInt32() {
            if (endOfBuffer) return 0;
            // Once this flag is set it stays set, so every later GetInt32 call returns 0 and every
            // GetString call returns null.
            if (cursor >= buf.Length) {
                endOfBuffer = true;
                return 0;
            }

            byte a = NextByte();
            // Marker 0x80 means two little-endian bytes follow, so for example 80 34 12 decodes to
            // 0x1234, which is 4660.
            if (a == 0x80) { // 0x80 == 128: 16 bit integer
                // The cursor already points past the marker here, so cursor + 1 must still be
                // inside the buffer for both bytes to exist.
                if (cursor + 1 >= buf.Length) {
                    endOfBuffer = true;
                    return 0;
                }

                // The 16-bit value is not sign-extended, so 80 FF FF yields 65535, not -1.
                int r = NextByte();
                r |= NextByte() << 8; // evaluation order specified to left-first

                return r;
            } else if (a == 0x81) { // 0x81 == 129: 32 bit integer
                if (cursor + 3 >= buf.Length) {
                    endOfBuffer = true;
                    return 0;
                }

                // This builds four little-endian bytes into an int, so a set top bit gives a
                // negative value.
                int r = NextByte();
                r |= NextByte() << 8;
                r |= NextByte() << 16;
                r |= NextByte() << 24;

                return r;
            } else return a; // 8 bit integer
        }

        /// <summary>
        /// fetches a whole null-terminated string from the input buffer
        /// </summary>
        /// <returns>a string, possibly without any NULL characters</returns>
        public virtual string GetString() {
            if (endOfBuffer) return null;

            List<byte> str = new List<byte>();
            byte c;
            do {
                // Each character is read as an encoded integer and cut to its low byte, so a wider
                // value whose low byte is zero ends the string.
                c = (byte)GetInt32();
                if (c == 0) break; // string is null-terminated
                str.Add(c);
            } while (str.Count < 5000 && !endOfBuffer); // denial of service protection

            return Encoding.ASCII.GetString(str.ToArray());
        }
    } // end decoder
}
