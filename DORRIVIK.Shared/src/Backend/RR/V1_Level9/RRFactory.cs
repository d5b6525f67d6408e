using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend.RR.V1_Level9;

namespace DORRIVIK.Shared.Backend.RR.V1_Level9
{
    /// <summary>
    /// Builds level-9 transfer records from stored business objects.
    /// </summary>
    public static class RRFactory
    {
        /// <summary>
        /// Gets the binary RR from the passed BO, content and AlternativecContent.
        /// </summary>
        /// <returns>The binary RR.</returns>
        /// <param name="bindata">Bindata.</param>
        /// <param name="content">Content.</param>
        /// <param name="alternativecontent">Alternativecontent.</param>
        public static BinaryDataRR GetBinaryDataRR(BinaryDataBO bindata, string content, string alternativecontent)
        {
            return new BinaryDataRR()
            {
                GlobalID = bindata.BO.GlobalID,
                DataType = bindata.BO.DataType.GetStringValue(), // string
                Data = content,
                AlternativeData = alternativecontent,
                CreatedOn = bindata.BO.CreatedOn,
                ModifiedOn = bindata.BO.ModifiedOn,
                CreatedBy = bindata.BO.CreatedBy,
                ModifiedBy = bindata.BO.ModifiedBy
            };
        }
    }
}
