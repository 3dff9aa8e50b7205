/*
 * Names the outcomes of parsing hex lines: success or one kind of failure.
 */
namespace FirmwareUpgrade
{
    // Results of HexToBin.parseLines
    enum ErrorCodes
    {
        EXITGOOD,
        BADCRC,
        LINE_NOCOLON,
        LINE_BADBYTEVAL,
        NOEOF
    }
}
