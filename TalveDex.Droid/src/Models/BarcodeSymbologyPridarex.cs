/*
 * Translates a scanner's own symbology code into the app's shared ScanType value, returned as an
 * int. GetUniwersalSymbolBarcode picks a constant table by DeviceName, then tests the incoming
 * code against that table's five tracked symbologies: EAN-13, QR Code, EAN-128, Code 128 and Code
 * 39. The three nested classes hold the raw per-device codes. The same integer means different
 * things in different tables, so a code only has meaning together with its device. Any other
 * device, or any untracked code, yields ScanType.Unknown.
 */
using TalveDex.Models;
using Xamarin.Essentials;

namespace TalveDex.Droid.Models
{
    /// <summary>
    /// Stateless. The only public member is static, and the nested tables have no access modifier,
    /// so they are private and callers never see the raw device codes.
    /// </summary>
    public class BarcodeSymbologyPridarex
    {
        /// <summary>
        /// A pure lookup with no side effects. Example: (Zebra, 7) matches
        /// ZebraBarcodeSymbology.SymbologyCode128 and returns (int)ScanType.Code128. (BlueBird, 7)
        /// finds no match, because 7 is BlueBird's SymbologySupplementalCode, so it returns
        /// (int)ScanType.Unknown.
        /// </summary>
        public static int GetUniwersalSymbolBarcode(DeviceName device, int symbology)
        {
            // Devices other than BlueBird, Zebra and Sewoo, such as DeviceName.Other, have no case
            // and go straight to the Unknown return at the end.
            switch (device)
            {
                // Within each table the five tested constants are distinct, so at most one test
                // can match and the order of the checks does not change the result.
                case DeviceName.BlueBird:
                    if (BbBarcodeSymbology.SymbologyEan13 == symbology) { return (int)ScanType.Ean13; }
                    if (BbBarcodeSymbology.SymbologyQrcode == symbology) { return (int)ScanType.QrCode; }
                    if (BbBarcodeSymbology.SymbologyEan128 == symbology) { return (int)ScanType.Ean128; }
                    if (BbBarcodeSymbology.SymbologyCode128 == symbology) { return (int)ScanType.Code128; }
                    if (BbBarcodeSymbology.SymbologyCode39 == symbology) { return (int)ScanType.Code39; }
                    // An unmatched code breaks out of the switch instead of returning here, so it
                    // reaches the shared Unknown return below.
                    break;
                // Zebra's codes are small integers; for example, 19 becomes Ean13 and 9 becomes
                // Code39.
                case DeviceName.Zebra:
                    if (ZebraBarcodeSymbology.SymbologyEan13 == symbology) { return (int)ScanType.Ean13; }
                    if (ZebraBarcodeSymbology.SymbologyQrcode == symbology) { return (int)ScanType.QrCode; }
                    if (ZebraBarcodeSymbology.SymbologyEan128 == symbology) { return (int)ScanType.Ean128; }
                    if (ZebraBarcodeSymbology.SymbologyCode128 == symbology) { return (int)ScanType.Code128; }
                    if (ZebraBarcodeSymbology.SymbologyCode39 == symbology) { return (int)ScanType.Code39; }
                    break;
                // Sewoo's values overlap BlueBird's numerically. For example, 100 is Ean13 here
                // but SymbologyConvertGs1ToUpcean in the BlueBird table, which is why the table is
                // chosen by device before any comparison.
                case DeviceName.Sewoo:
                    if (SewooBarcodeSymbology.SymbologyEan13 == symbology) { return (int)ScanType.Ean13; }
                    if (SewooBarcodeSymbology.SymbologyQrcode == symbology) { return (int)ScanType.QrCode; }
                    if (SewooBarcodeSymbology.SymbologyEan128 == symbology) { return (int)ScanType.Ean128; }
                    if (SewooBarcodeSymbology.SymbologyCode128 == symbology) { return (int)ScanType.Code128; }
                    if (SewooBarcodeSymbology.SymbologyCode39 == symbology) { return (int)ScanType.Code39; }
                    break;
            }

            // Also the result when the device has a case but the code is not one of its five
            // tracked values.
            return (int)ScanType.Unknown;
        }

        /// <summary>
        /// Raw codes for Sewoo devices, read only in the Sewoo case above.
        /// </summary>
        class SewooBarcodeSymbology
        {
            public const int SymbologyEan13 = 100;
            public const int SymbologyQrcode = 115;
            public const int SymbologyEan128 = 73;//gs1 =>ean
            public const int SymbologyCode128 = 106;
            public const int SymbologyCode39 = 98;
        }

        /// <summary>
        /// Raw codes for Zebra devices, read only in the Zebra case above.
        /// </summary>
        class ZebraBarcodeSymbology
        {
            public const int SymbologyEan13 = 19;
            public const int SymbologyQrcode = 36;
            public const int SymbologyEan128 = 18;
            public const int SymbologyCode128 = 7;
            public const int SymbologyCode39 = 9;
        }

        /// <summary>
        /// The full BlueBird code list. The mapping reads only five entries (SymbologyEan13 5,
        /// SymbologyCode39 8, SymbologyCode128 10, SymbologyQrcode 24, SymbologyEan128 137), so
        /// every other value in this class maps to Unknown.
        /// </summary>
        class BbBarcodeSymbology
        {
            /// <summary>
            /// Values count upward from 1. Many later names refer to options, such as length
            /// limits, check digits and inverse reading, rather than symbologies, but all share
            /// this one numbering.
            /// </summary>
            public const int SymbologyUpcA = 1;
            public const int SymbologyUpcE = 2;
            public const int SymbologyUpcE1 = 3;
            public const int SymbologyEan8 = 4;
            /// <summary>
            /// Matched by the BlueBird case as Ean13.
            /// </summary>
            public const int SymbologyEan13 = 5;
            public const int SymbologyBookland = 6;
            public const int SymbologySupplementalCode = 7;
            /// <summary>
            /// Matched as Code39. Its option entries (SymbologyCode39LengthMin through
            /// SymbologyCode39FullAscii, 47 to 51) are not matched and map to Unknown.
            /// </summary>
            public const int SymbologyCode39 = 8;
            public const int SymbologyCode93 = 9;
            /// <summary>
            /// Matched as Code128. The related length and emulation entries (54 to 56) map to
            /// Unknown.
            /// </summary>
            public const int SymbologyCode128 = 10;
            public const int SymbologyIntErleaved2Of5 = 11;
            public const int SymbologyCodabar = 12;
            public const int SymbologyCode11 = 13;
            public const int SymbologyMsi = 14;
            /// <summary>
            /// SymbologyGs1 (15) maps to Unknown; only 137 yields Ean128 for BlueBird.
            /// </summary>
            public const int SymbologyGs1 = 15;
            public const int SymbologyPdf417 = 16;
            public const int SymbologyIsbt128 = 17;
            public const int SymbologyCompositeCcC = 18;
            public const int SymbologyMatrix2Of5 = 19;
            public const int SymbologyDatamatrix = 20;
            public const int SymbologyMaxicode = 21;
            public const int SymbologyAzteccode = 22;
            public const int SymbologyMicropdf = 23;
            /// <summary>
            /// Matched as QrCode. SymbologyQrcodeInverse (92) and SymbologyMicroqr (113) are
            /// separate codes and map to Unknown.
            /// </summary>
            public const int SymbologyQrcode = 24;
            public const int SymbologyTriopticCode = 25;
            public const int SymbologyDiscrete2Of5 = 26;
            public const int SymbologyUsps4Cb = 27;
            public const int SymbologyAustraliaPost = 28;
            public const int SymbologyUkPost = 29;
            public const int SymbologyChinesePost = 30;
            public const int SymbologyJapanesePost = 31;
            public const int SymbologyNetherlandsPost = 32;
            public const int SymbologyKoreanPost = 33;
            public const int SymbologyUsPostnet = 34;
            public const int SymbologyUsPlanet = 35;
            public const int SymbologyUpcAPreamble = 36;
            public const int SymbologyUpcATransmitCheckDigit = 37;
            public const int SymbologyUpcEPreamble = 38;
            public const int SymbologyUpcETransmitCheckDigit = 39;
            public const int SymbologyUpcE1Preamble = 40;
            public const int SymbologyUpcE1TransmitCheckDigit = 41;
            public const int SymbologyEan8Extend = 42;
            public const int SymbologyEanTransmitIssn = 43;
            public const int SymbologyBooklandIsbn = 44;
            public const int SymbologySupplementalRedundancy = 45;
            public const int SymbologySupplementalAimId = 46;
            public const int SymbologyCode39LengthMin = 47;
            public const int SymbologyCode39LengthMax = 48;
            public const int SymbologyCode39CheckDigit = 49;
            public const int SymbologyCode39TransmitCheckDigit = 50;
            public const int SymbologyCode39FullAscii = 51;
            public const int SymbologyCode93LengthMin = 52;
            public const int SymbologyCode93LengthMax = 53;
            public const int SymbologyCode128LengthMin = 54;
            public const int SymbologyCode128LengthMax = 55;
            public const int SymbologyCode128Emulation = 56;
            public const int SymbologyIntErleaved2Of5LengthMin = 57;
            public const int SymbologyIntErleaved2Of5LengthMax = 58;
            public const int SymbologyIntErleaved2Of5CheckDigit = 59;
            public const int SymbologyIntErleaved2Of5TransmitCheckDigit = 60;
            public const int SymbologyCodabarLengthMin = 61;
            public const int SymbologyCodabarLengthMax = 62;
            public const int SymbologyCodabarClsiEditing = 63;
            public const int SymbologyCodabarNotisEditing = 64;
            public const int SymbologyCode11LengthMin = 65;
            public const int SymbologyCode11LengthMax = 66;
            public const int SymbologyCode11CheckDigit = 67;
            public const int SymbologyCode11TransmitCheckDigit = 68;
            public const int SymbologyMsiLengthMin = 69;
            public const int SymbologyMsiLengthMax = 70;
            public const int SymbologyMsiCheckDigit = 71;
            public const int SymbologyMsiTransmitCheckDigit = 72;
            public const int SymbologyMsiCheckDigitAlgorithm = 73;
            public const int SymbologyGs1Limited = 74;
            public const int SymbologyGs1LimitedSecurityLevel = 75;
            public const int SymbologyIsbt128Concatenation = 76;
            public const int SymbologyIsbt128CheckTable = 77;
            public const int SymbologyIsbt128ConcatenationRedundancy = 78;
            public const int SymbologyMatrix2Of5LengthMin = 79;
            public const int SymbologyMatrix2Of5LengthMax = 80;
            public const int SymbologyMatrix2Of5SupplementalRedundancy = 81;
            public const int SymbologyMatrix2Of5CheckDigit = 82;
            public const int SymbologyMatrix2Of5TransmitCheckDigit = 83;
            public const int SymbologyCompositeCcAb = 84;
            public const int SymbologyCompositeTlc39 = 85;
            public const int SymbologyCompositeUpc = 86;
            public const int SymbologyDatamatrixInverse = 87;
            public const int SymbologyDatamatrixOnly = 88;
            public const int SymbologyDiscrete2Of5LengthMin = 89;
            public const int SymbologyDiscrete2Of5LengthMax = 90;
            public const int SymbologyUsTransmitCheckDigit = 91;
            public const int SymbologyQrcodeInverse = 92;
            public const int SymbologySpecificSecurity = 93;
            public const int SymbologySpecificIntErcharacter = 94;
            public const int SymbologyCouponReport = 95;
            public const int SymbologyConvertUpceToA = 96;
            public const int SymbologyConvertUpce1ToA = 97;
            public const int SymbologyConvertCode39To32 = 98;
            public const int SymbologyConvertI2Of5ToEan13 = 99;
            public const int SymbologyConvertGs1ToUpcean = 100;
            public const int SymbologyGs1DatabarExpanded = 101;
            public const int SymbologyGs1128EmulationForUccCompositeCode = 102;
            public const int SymbologyInverse1D = 103;
            public const int SymbologyUpuFicsPostal = 104;
            public const int SymbologyUpcCompositeMode = 105;
            public const int SymbologyAztecInverse = 106;
            public const int SymbologySpecificRedundancyLevel = 107;
            public const int SymbologyAustraliaPostFormat = 108;
            public const int SymbologyTransmitUkPostCheckDigit = 109;
            public const int SymbologyCode32Prefix = 110;
            public const int SymbologyUserSupplemental1 = 111;
            public const int SymbologyUserSupplemental2 = 112;
            public const int SymbologyMicroqr = 113;
            public const int SymbologyCode49 = 114;
            public const int SymbologyOcr = 115;
            public const int SymbologyCanadianPost = 116;
            public const int SymbologyIata25 = 117;
            public const int SymbologyTlcode39 = 118;
            public const int SymbologyCode32 = 119;
            public const int SymbologyStraight2Of5 = 120;
            public const int SymbologyTelepen = 122;
            public const int SymbologyCode16K = 123;
            public const int SymbologyPosiCode = 124;
            public const int SymbologyIdtag = 125;
            public const int SymbologyLabel4 = 126;
            public const int SymbologyLabel5 = 127;
            /// <summary>
            /// SymbologyGs1128 (128) is a different value from SymbologyEan128 (137), so a BlueBird
            /// code of 128 maps to Unknown, not Ean128.
            /// </summary>
            public const int SymbologyGs1128 = 128;
            public const int SymbologyNumber = 129;
            public const int SymbologyAll = 130;
            public const int SymbologyCodablock = 131;
            public const int SymbologyRss14 = 132;
            public const int SymbologyChinese2Of5 = 133;
            public const int SymbologyHanxin = 134;
            public const int SymbologyHanxinInverse = 135;
            public const int SymbologyIata = 136;
            /// <summary>
            /// The only BlueBird value that the mapping turns into Ean128.
            /// </summary>
            public const int SymbologyEan128 = 137;
            public const int SymbologyUpcD = 138;
            public const int SymbologyGs1Databar = 139;
            public const int SymbologyScanlet = 140;
            public const int SymbologyCuecode = 141;
            public const int SymbologySignatureCapture = 142;
            public const int SymbologyAim128 = 143;
            public const int SymbologyEanUccComposite = 144;
            public const int SymbologyUpcEanComposite = 145;
            public const int SymbologyCode39StartStop = 146;
            public const int SymbologyCodabarCheckDigit = 147;
            public const int SymbologyCodabarStartStop = 148;
            public const int SymbologyGs1DatabarAi = 149;
            public const int SymbologyIndustrial25 = 150;
            public const int SymbologyIndustrial25LengthMin = 151;
            public const int SymbologyIndustrial25LengthMax = 152;
            public const int SymbologyIndustrial25CheckDigit = 153;
            public const int SymbologyStandard25 = 154;
            public const int SymbologyStandard25LengthMin = 155;
            public const int SymbologyStandard25LengthMax = 156;
            public const int SymbologyStandard25CheckDigit = 157;
            public const int SymbologyPlessey = 158;
            public const int SymbologyPlesseyLengthMin = 159;
            public const int SymbologyPlesseyLengthMax = 160;
            public const int SymbologyPlesseyCheckDigit = 161;
            public const int SymbologyChineseSensibleCode = 162;
            public const int SymbologyOcrB = 163;
            public const int SymbologyUpcEExpandToUpcA = 164;
            public const int SymbologyEan8TransmitCheckDigit = 165;
            /// <summary>
            /// The highest value in the table; BlueBird codes above it have no name here and map to
            /// Unknown.
            /// </summary>
            public const int SymbologyEan13TransmitCheckDigit = 166;
        }
    }
}
