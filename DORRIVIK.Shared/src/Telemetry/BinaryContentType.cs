/*
 * Two kinds of binary telemetry content, numbered from 1, not 0.
 */
namespace DORRIVIK.Shared.Telemetry
{
    public enum BinaryContentType
    {
        EDKM_DB_Extract = 1,
        iOS_DB_Extract = 2,
    }
}
