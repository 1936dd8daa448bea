/*
 * Printer description whose DPI is inferred from its name.
 */
using System.Linq;

namespace JaltaLio.Common.Models.Printing
{
    public class PrinterModel
    {
        public string Name { get; set; }

        public string SerialNumber { get; set; }

        public bool Issue { get; set; }

        public int Dpi => GetDpi(Name);

        /// <summary>
        /// "300" is checked first, so a name containing both, such as "X300-203", gives 300. A null
        /// name or one with neither gives 0.
        /// </summary>
        public static int GetDpi(string name)
        {
            if (name?.Contains("300") == true)
            {
                return 300;
            }

            return name?.Contains("203") == true ? 203 : 0;
        }
    }
}
