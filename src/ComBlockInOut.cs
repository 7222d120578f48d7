/*
 * The inputs and outputs block; the program reads and keeps it but shows none of its bytes.
 */
namespace testcynotix1
{
    public class ComBlockInOut : ComBlockBase
    {
        public ComBlockInOut()
        {
            Size = 8;
        }
    }
}
