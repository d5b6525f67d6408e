/*
 * Holds a lower and upper numeric bound for each VW_ quantity, plus the folder name and the
 * filename suffixes used for binary data files.
 */
namespace DORRIVIK.Shared
{
    public static class Constants
    {
        /// <summary>
        /// Only the Puls and Blutdruck bounds are int. The other pairs are decimal, and the scale
        /// written in each literal shows the intended precision, for example one decimal place with
        /// VW_TempMax at 99.9.
        /// </summary>
        public const int VW_PulsMin = 0;
        public const int VW_PulsMax = 1000;

        public const int VW_BlutdruckSysMin = 0;
        public const int VW_BlutdruckSysMax = 500;
        public const int VW_BlutdruckDiaMin = 0;
        public const int VW_BlutdruckDiaMax = 500;

        public const decimal VW_TempMin = 0.0m;
        public const decimal VW_TempMax = 99.9m;

        public const decimal VW_BlutzuckerMin = 0.0m;
        public const decimal VW_BlutzuckerMax = 99999999.9m;

        public const decimal VW_GewichtMin = 0.0m;
        public const decimal VW_GewichtMax = 999.9m;

        public const decimal VW_GrosseMin = 0.00m;
        public const decimal VW_GrosseMax = 9.99m;

        public const decimal VW_AtemMin = 0.00m;
        public const decimal VW_AtemMax = 9999999999.99m;

        public const decimal VW_O2Min = 0.00m;
        public const decimal VW_O2Max = 999.99m;

        public const decimal VW_KniehoheMin = 0.00m;
        public const decimal VW_KniehoheMax = 999.99m;

        public const decimal VW_QuickwertMin = 0.00m;
        public const decimal VW_QuickwertMax = 999.99m;

        public const decimal VW_CustomMin = 0.0m;
        public const decimal VW_CustomMax = 99999999.9m;

        /// <summary>
        /// BinDataFolderName names the folder. The two adorners are suffixes that tell a full
        /// variant and an alternative variant of a file name apart.
        /// </summary>
        public const string BinDataFolderName = "BinData";
        public const string FullBinDataFilenameAdorner = "_full";
        public const string AlternativeBinDataFilenameAdorner = "_alt";
    }
}
