/*
 * Two flags, ISO creation and compression, carried together as one value.
 */
namespace UUP_Toolkit_Source
{
    public struct DecryptParams
    {
        public bool CreateISO { get; set; }
        public bool Compress { get; set; }
    }
}
