/*
 * Lookup table of the data blocks: for each block type the command byte that reads it, the one
 * that writes it (only PARA and GREENPAR can be written) and its payload length. No command byte
 * equals a Protocol.COMMANDS byte or the wake-up address.
 */
namespace testcynotix1
{
    public class BlockList
    {
        public enum TYPE
        {
            USERID = 100,
            PRODUCTINFO,
            ERRORS,
            DAY6,
            GREENPAR,
            PDDYNAMIC,
            PDSTATIC,
            PARA,
            INOUT,
            ERRORCOUNT
        };

        public enum RxOrTx
        {
            RX_REQ,
            TX_REQ
        };

        /// <summary>
        /// Block type, read command, write command (0 for none), payload length.
        /// </summary>
        private static readonly int[,] Items =
        {
            { (int)TYPE.USERID,      0x20, 0x00, 31 },
            { (int)TYPE.PRODUCTINFO, 0x21, 0x00, 16 },
            { (int)TYPE.ERRORS,      0x22, 0x00,  6 },
            { (int)TYPE.DAY6,        0x23, 0x00, 16 },
            { (int)TYPE.GREENPAR,    0x24, 0x44,  7 },
            { (int)TYPE.PDDYNAMIC,   0x25, 0x00, 10 },
            { (int)TYPE.PDSTATIC,    0x26, 0x00, 16 },
            { (int)TYPE.PARA,        0x27, 0x47, 16 },
            { (int)TYPE.INOUT,       0x28, 0x00,  8 },
            { (int)TYPE.ERRORCOUNT,  0x29, 0x00, 16 }
        };

        /// <summary>
        /// Gives the command byte and payload length of a block's read or write; false when the
        /// block has no such entry.
        /// </summary>
        public bool RetrieveBlockItem(int ID, ref byte Command, ref int Quantity, RxOrTx direction)
        {
            for (int i = 0; i < Items.GetLength(0); i++)
            {
                if (Items[i, 0] != ID)
                    continue;
                int cmd = (direction == RxOrTx.RX_REQ) ? Items[i, 1] : Items[i, 2];
                if (cmd == 0)
                    return false;
                Command = (byte)cmd;
                Quantity = Items[i, 3];
                return true;
            }
            return false;
        }
    }
}
