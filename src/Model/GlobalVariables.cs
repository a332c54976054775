/*
 * Shared static settings: compatible firmware version numbers for beta and stable builds, OSD grid
 * sizes, and predicates that sort a hardware type code into the transmitter, receiver or OSD
 * family or a receiver subtype. Each predicate compares the int code with character literals, so a
 * code is that character's numeric value; for example 'A' is 65. The TX, RX and OSD code sets do
 * not overlap, and each receiver subtype check tests a subset of the codes IsRX accepts.
 */
using System;

namespace DalteNo.Model
{
    public static class GlobalVariables
    {
        /// <summary>
        /// Beta and stable values are separate public fields, not constants, so any code can change
        /// them at run time.
        /// </summary>
        public static double CompatibleRXVersionBeta = 3.3;
        public static double CompatibleTXVersionBeta = 3.3;
        public static double CompatibleOSDVersionBeta = 2.8;

        public static double CompatibleRXVersionStable = 3.3;
        public static double CompatibleTXVersionStable = 3.3;
        public static double CompatibleOSDVersionStable = 0.6;

        /// <summary>
        /// Only five letter codes count as transmitters; any other value, 0 included, gives false.
        /// </summary>
        public static bool IsTX(int hardwareType)
        {
            if (hardwareType == 'A' ||
                hardwareType == 'H' ||
                hardwareType == 'I' ||
                hardwareType == 'J' ||
                hardwareType == 'K')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The accepted codes are the union of the subtype checks below, so a new receiver code has
        /// to go into this list as well as into its subtype check.
        /// </summary>
        public static bool IsRX(int hardwareType)
        {
            if (hardwareType == '2' || // Micro
                hardwareType == '3' || // Copter
                hardwareType == ']' || // Advanced
                hardwareType == '4' || // Advanced
                hardwareType == '5' || // Nano
                hardwareType == '6' || // Nano
                hardwareType == '^' || // Advanced 2
                hardwareType == '7' || // Micro 2
                hardwareType == '8')   // Slim
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only code 0 is accepted, and IsRX rejects 0, so IsRX and IsNewRX never both return true
        /// for the same code.
        /// </summary>
        public static bool IsNewRX(int hardwareType)
        {
            if(hardwareType == 0)
            {
                return true;
            }

            return false;
        }

        public static bool IsOSD(int hardwareType)
        {
            if (hardwareType == 'R' ||
               hardwareType == 'S')
                return true;

            return false;
        }

        public static Boolean IsMicroRX(int hardwareType)
        {
            if (hardwareType == '2')
                return true;

            return false;
        }

        public static Boolean IsSlimRX(int hardwareType)
        {
            if (hardwareType == '8')
                return true;

            return false;
        }

        public static Boolean IsMicroRX2(int hardwareType)
        {
            if (hardwareType == '7')
                return true;

            return false;
        }

        /// <summary>
        /// Two codes, '5' and '6', both count as Nano.
        /// </summary>
        public static Boolean IsNanoRX(int hardwareType)
        {
            if (hardwareType == '5' ||
                hardwareType == '6')
                return true;

            return false;
        }

        public static Boolean IsCopterRX(int hardwareType)
        {
            if (hardwareType == '3')
                return true;

            return false;
        }

        /// <summary>
        /// Matches the two codes IsRX labels Advanced, but not '^', which IsAdvancedRX2 handles.
        /// </summary>
        public static Boolean IsAdvancedRX(int hardwareType)
        {
            if (hardwareType == '4' ||
                hardwareType == ']') 
                return true;

            return false;
        }

        public static Boolean IsAdvancedRX2(int hardwareType)
        {
            if( hardwareType == '^')
                return true;

            return false;
        }

        /// <summary>
        /// Gives the same result as IsAdvancedRX or IsAdvancedRX2, true for '4', ']' and '^'.
        /// </summary>
        public static Boolean IsAnyAdvancedRX(int hardwareType)
        {
            if (hardwareType == '4' || hardwareType == ']' || hardwareType == '^')
                return true;

            return false;
        }

        /// <summary>
        /// PAL and NTSC grids share the width 352 and differ only in height, 270 against 220.
        /// </summary>
        public static int GridWidthPal = 352;
        public static int GridHeightPal = 270;
        public static int GridWidthNTSC = 352;
        public static int GridHeightNTSC = 220;
    }
}
