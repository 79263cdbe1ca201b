/*
 * Packs pairs of characters, each taken as its offset from '0', into single bytes by splitting
 * their bits across the byte boundary. Chained as 6first_2Last, 4Last_4First, 2Last_6First, with
 * each call's second char reused as the next call's first, three bytes carry four 6-bit values.
 */
namespace CalvoMex.EZAnything.Data.MessageBuilders
{
    class DisplayVinHelper
    {
        public byte byteMe_4Int_4First(char A, char B)
        {
            int temp = 0;
            int vin = 0;

            // Moves A's low nibble into the high nibble; for example A='5', B='8' gives 0x50 | 2 =
            // 0x52.
            temp = (byte)(((A - 48) << 4) & 0xf0);
            vin |= temp;
            temp = (byte)((B - 48) << 2);
            temp >>= 4;
            vin |= temp;

            return (byte)vin;
        }

        public byte byteMe_2Last_6First(char A, char B)
        {
            int temp = 0;
            int vin = 0;

            temp = (byte)(((A - 48) << 6) & 0xc0);
            vin |= temp;
            // B's offset is ORed without a mask, so it must be 0–63 to stay clear of A's two top
            // bits; A='3', B='9' gives 0xC9.
            temp = (byte)(B - 48);
            vin |= temp;

            return (byte)vin;
        }

        public byte byteMe_6first_2Last(char A, char B)
        {
            int temp = 0;
            int vin = 0;

            temp = (byte)((((A - 48) << 2)) & 0xfc);
            temp = temp & 0xfc;
            vin |= temp;
            temp = (byte)((B - 48) >> 4);
            vin |= temp;

            return (byte)vin;
        }

        public byte byteMe_4Last_4First(char A, char B)
        {
            int temp = 0;
            int vin = 0;

            temp = (byte)((((A - 48) << 4)) & 0xf0);
            temp = temp & 0xf0;
            vin |= temp;
            // Keeps bits 5–2 of B's offset; A='7', B='8' gives 0x70 | 2 = 0x72.
            temp = (byte)((B - 48) >> 2);
            vin |= temp;

            return (byte)vin;
        }
    }
}
