/*
 * The static process data block; the program reads and keeps it but shows none of its bytes.
 */
namespace testcynotix1
{
    public class ComBlockPDStatic : ComBlockBase
    {
        public ComBlockPDStatic()
        {
            Size = 16;
        }
    }
}
