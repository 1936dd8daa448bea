/*
 * Numeric error codes grouped by area in nested static classes, each area holding its own block:
 * common codes in the 900s, scan info 1000, integration 1100 onward, orders in the 1200s,
 * locations 1300s, mobile assets 1400s, label layouts 2000s and internal tag labels 3000s. Callers
 * refer to a code through both class names, for example ErrorCodes.Order.NotFound, which is 1200.
 * Many areas reuse member names such as NotFound and IdRequired, so the enclosing class is what
 * tells them apart.
 */
namespace JaltaLio.Constant.Exceptions
{
    public static class ErrorCodes
    {
        public static class Common
        {
            public const int VendorIdRequired = 900;
            public const int VendorNotFound = 901;
            public const int CompanyPrefixNotFound = 902;
            public const int NameIsNotUnique = 903;
        }

        public static class Integ
        {
            /// <summary>
            /// Inside Integ, the name Common means this constant rather than the sibling Common
            /// class, so refer to it outside as ErrorCodes.Integ.Common.
            /// </summary>
            public const int Common = 1100;
        }

        public static class IntegOrder
        {
            /// <summary>
            /// 1126 falls in the integration block rather than with the order codes in the 1200s.
            /// </summary>
            public const int ExceededAllowedCount = 1126;
        } 

        public static class IntegProduct
        {

            /// <summary>
            /// Product integration codes run from 1150 to 1152.
            /// </summary>
            public const int InvalidProduct = 1150;
            public const int EmptySku = 1151;
            public const int InvalidKey = 1152;
        }

        public static class InternalTagLabel
        {
            /// <summary>
            /// Tag label codes 3000 and 3001 lie above the label layout block, which starts at
            /// 2000.
            /// </summary>
            public const int IdRequired = 3000;
            public const int NotFound = 3001;
        }


        public static class LabelLayout
        {
            public const int NotFound = 2000;
            public const int OutOfRange = 2001;
            public const int IdRequired = 2002;
        }

        public static class Location
        {
            /// <summary>
            /// Location codes run from 1300 to 1303 and include NotAllowed, as the order codes do.
            /// </summary>
            public const int IdRequired = 1300;
            public const int NotFound = 1301;
            public const int OutOfRange = 1302;
            public const int NotAllowed = 1303;
        }

        public static class MobileAssets
        {
            public const int NotFound = 1400;
            public const int NotUnique = 1401;
        }

        public static class Order
        {
            public const int NotFound = 1200;
            public const int IdRequired = 1201;
            public const int ItemIdRequired = 1202;
            public const int OutOfRange = 1203;
            public const int CorruptedData = 1204;
            public const int NotAllowed = 1205;
        }

        public static class ScanInfo
        {
            public const int NotFound = 1000;
        }
    }
}
