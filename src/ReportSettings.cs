/*
 * Carries one issue's quote data: current price, change, volume, high and low, open and previous
 * close, and ten ask and ten bid levels, each with a price and a quantity. Every field is public
 * and unchecked, so readers see whatever a writer last stored. The string fields SpecialSellFlag
 * and SpecialBuyFlag and the bool fields IsSpecialSell and IsSpecialBuy are separate, and no code
 * here links them, so they can disagree.
 */
using System;

namespace App.Trading
{
    /// <summary>
    /// Quote record of one issue. The constructor takes fifty-six positional arguments in field order,
    /// and a swap between two arguments of the same type still compiles. AfternoonOpenPrice and the seven
    /// flags are not set by the constructor, so they stay at 0 and false. The four dates start at 1
    /// January 2000.
    /// </summary>
    public class ReportSettings
    {
        public string Code;
        public string Name;
        public double CurrentPrice;
        public double Change;
        public long Volume;
        public long MaxSize;
        public double High;
        public double Low;
        /// <summary>
        /// Ask quantities run from level 10 down to level 1. They are int, while Volume and MaxSize
        /// are long.
        /// </summary>
        public int AskQuantity10;
        public int AskQuantity9;
        public int AskQuantity8;
        public int AskQuantity7;
        public int AskQuantity6;
        public int AskQuantity5;
        public int AskQuantity4;
        public int AskQuantity3;
        public int AskQuantity2;
        public int AskQuantity1;
        /// <summary>
        /// SpecialSellFlag and FooterLines sit between the ask quantities and the ask prices, so
        /// the positional constructor arguments interleave them the same way.
        /// </summary>
        public string SpecialSellFlag;
        public int FooterLines;
        /// <summary>
        /// Ask prices also run from 10 down to 1, and bid prices then run from 1 up to 10, so
        /// AskPrice1 and BidPrice1 sit next to each other in the field order.
        /// </summary>
        public double AskPrice10;
        public double AskPrice9;
        public double AskPrice8;
        public double AskPrice7;
        public double AskPrice6;
        public double AskPrice5;
        public double AskPrice4;
        public double AskPrice3;
        public double AskPrice2;
        public double AskPrice1;
        public double BidPrice1;
        public double BidPrice2;
        public double BidPrice3;
        public double BidPrice4;
        public double BidPrice5;
        public double BidPrice6;
        public double BidPrice7;
        public double BidPrice8;
        public double BidPrice9;
        public double BidPrice10;
        /// <summary>
        /// Mode and SpecialBuyFlag separate the bid prices from the bid quantities, mirroring where
        /// SpecialSellFlag and FooterLines sit on the ask side.
        /// </summary>
        public int Mode;
        public string SpecialBuyFlag;
        /// <summary>
        /// Bid quantities ascend from 1 to 10 like the bid prices, while ask quantities and ask
        /// prices both descend, so on each side the prices and quantities share one order.
        /// </summary>
        public int BidQuantity1;
        public int BidQuantity2;
        public int BidQuantity3;
        public int BidQuantity4;
        public int BidQuantity5;
        public int BidQuantity6;
        public int BidQuantity7;
        public int BidQuantity8;
        public int BidQuantity9;
        public int BidQuantity10;
        /// <summary>
        /// UnitShares is an int, while Unit is a string. The constructor sets both directly and
        /// derives neither from the other.
        /// </summary>
        public int UnitShares;
        public double OpenPrice;
        public string Unit;
        public double PreviousClose;
        /// <summary>
        /// AfternoonOpenPrice and HasAfternoonValue are written separately, and nothing here
        /// updates one when the other changes.
        /// </summary>
        public double AfternoonOpenPrice;
        public bool IsSpecialSell;
        public bool IsSpecialBuy;
        /// <summary>
        /// SpecialSellAtLowerLimit and SpecialBuyAtUpperLimit are stored apart from AtUpperLimit
        /// and AtLowerLimit, and no code here keeps the pairs consistent.
        /// </summary>
        public bool SpecialSellAtLowerLimit;
        public bool SpecialBuyAtUpperLimit;
        public bool AtUpperLimit;
        public bool AtLowerLimit;
        public bool HasAfternoonValue;
        /// <summary>
        /// DateTime is a value type, so each instance holds its own copies of these four times, and
        /// changing one record's value leaves the others untouched.
        /// </summary>
        public DateTime SpecialSellEndedAt = new DateTime(2000, 1, 1);
        public DateTime SpecialBuyEndedAt = new DateTime(2000, 1, 1);
        public DateTime UpperLimitLeftAt = new DateTime(2000, 1, 1);
        public DateTime LowerLimitLeftAt = new DateTime(2000, 1, 1);

        /// <summary>
        /// The last parameter, previousClose, is an int but the PreviousClose field is a double. It widens without
        /// loss, so passing 3 stores 3.0. A fractional previous close cannot be passed through here and must
        /// be set on the field afterwards.
        /// </summary>
        public ReportSettings(string code, string name, double currentPrice, double change, long volume, long maxSize, double high, double low, int askQuantity10, int askQuantity9, int askQuantity8, int askQuantity7, int askQuantity6, int askQuantity5, int askQuantity4, int askQuantity3, int askQuantity2, int askQuantity1, string specialSellFlag, int footerLines, double askPrice10, double askPrice9, double askPrice8, double askPrice7, double askPrice6, double askPrice5, double askPrice4, double askPrice3, double askPrice2, double askPrice1, double bidPrice1, double bidPrice2, double bidPrice3, double bidPrice4, double bidPrice5, double bidPrice6, double bidPrice7, double bidPrice8, double bidPrice9, double bidPrice10, int mode, string specialBuyFlag, int bidQuantity1, int bidQuantity2, int bidQuantity3, int bidQuantity4, int bidQuantity5, int bidQuantity6, int bidQuantity7, int bidQuantity8, int bidQuantity9, int bidQuantity10, int unitShares, double openPrice, string unit, int previousClose)
        {
            // String arguments such as code, name, specialSellFlag, specialBuyFlag and unit are
            // stored as given, so a null passes straight through.
            this.Code = code;
            this.Name = name;
            this.CurrentPrice = currentPrice;
            this.Change = change;
            this.Volume = volume;
            this.MaxSize = maxSize;
            this.High = high;
            this.Low = low;
            this.AskQuantity10 = askQuantity10;
            this.AskQuantity9 = askQuantity9;
            this.AskQuantity8 = askQuantity8;
            this.AskQuantity7 = askQuantity7;
            this.AskQuantity6 = askQuantity6;
            this.AskQuantity5 = askQuantity5;
            this.AskQuantity4 = askQuantity4;
            this.AskQuantity3 = askQuantity3;
            this.AskQuantity2 = askQuantity2;
            this.AskQuantity1 = askQuantity1;
            this.SpecialSellFlag = specialSellFlag;
            this.FooterLines = footerLines;
            this.AskPrice10 = askPrice10;
            this.AskPrice9 = askPrice9;
            this.AskPrice8 = askPrice8;
            this.AskPrice7 = askPrice7;
            this.AskPrice6 = askPrice6;
            this.AskPrice5 = askPrice5;
            this.AskPrice4 = askPrice4;
            this.AskPrice3 = askPrice3;
            this.AskPrice2 = askPrice2;
            this.AskPrice1 = askPrice1;
            // The assignments switch here from descending ask levels to ascending bid levels, so a
            // caller that passes both sides in one loop order must flip one of them.
            this.BidPrice1 = bidPrice1;
            this.BidPrice2 = bidPrice2;
            this.BidPrice3 = bidPrice3;
            this.BidPrice4 = bidPrice4;
            this.BidPrice5 = bidPrice5;
            this.BidPrice6 = bidPrice6;
            this.BidPrice7 = bidPrice7;
            this.BidPrice8 = bidPrice8;
            this.BidPrice9 = bidPrice9;
            this.BidPrice10 = bidPrice10;
            this.Mode = mode;
            this.SpecialBuyFlag = specialBuyFlag;
            this.BidQuantity1 = bidQuantity1;
            this.BidQuantity2 = bidQuantity2;
            this.BidQuantity3 = bidQuantity3;
            this.BidQuantity4 = bidQuantity4;
            this.BidQuantity5 = bidQuantity5;
            this.BidQuantity6 = bidQuantity6;
            this.BidQuantity7 = bidQuantity7;
            this.BidQuantity8 = bidQuantity8;
            this.BidQuantity9 = bidQuantity9;
            this.BidQuantity10 = bidQuantity10;
            this.UnitShares = unitShares;
            this.OpenPrice = openPrice;
            this.Unit = unit;
            // Fields after PreviousClose are outside the constructor and keep their defaults.
            this.PreviousClose = previousClose;
        }
    }
}
