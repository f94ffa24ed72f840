using System;

namespace App.Trading
{
    /// <summary>
    /// Wide settings record. The constructor takes fifty-six positional arguments in field order,
    /// and a swap between two arguments of the same type still compiles. Exponent and the seven
    /// flags are not set by the constructor, so they stay at 0 and false. The four dates start at 1
    /// January 2000.
    /// </summary>
    public class ReportSettings
    {
        public string Title;
        public string Caption;
        public double Left;
        public double Top;
        public long MinSize;
        public long MaxSize;
        public double Scale;
        public double Margin;
        public int Columns;
        public int Rows;
        public int PaddingLeft;
        public int PaddingTop;
        public int Spacing;
        public int Gap;
        public int MinWidth;
        public int MinHeight;
        public int MaxWidth;
        public int MaxHeight;
        public string Footer;
        public int FooterLines;
        public double Threshold;
        public double Tolerance;
        public double Weight;
        public double Bias;
        public double Gain;
        public double Decay;
        public double Floor;
        public double Ceiling;
        public double Alpha;
        public double Beta;
        public double Gamma;
        public double Delta;
        public double Epsilon;
        public double Zeta;
        public double Eta;
        public double Theta;
        public double Kappa;
        public double Lambda;
        public double Mu;
        public double Nu;
        public int Mode;
        public string Format;
        public int Precision;
        public int Digits;
        public int Limit;
        public int Quota;
        public int Retries;
        public int Timeout;
        public int Interval;
        public int Batch;
        public int Window;
        public int Depth;
        public int Revision;
        public double Coefficient;
        public string Unit;
        public double Shift;
        public double Exponent;
        public bool IsEnabled;
        public bool IsVisible;
        public bool IsSorted;
        public bool IsAscending;
        public bool IsCached;
        public bool IsStrict;
        public bool IsLocked;
        /// <summary>
        /// The fixed 2000-01-01 start value means an unset date can be recognised as that value
        /// rather than as DateTime.MinValue.
        /// </summary>
        public DateTime StartDate = new DateTime(2000, 1, 1);
        public DateTime EndDate = new DateTime(2000, 1, 1);
        public DateTime CreatedAt = new DateTime(2000, 1, 1);
        public DateTime UpdatedAt = new DateTime(2000, 1, 1);

        /// <summary>
        /// The last parameter, shift, is an int but the Shift field is a double. It widens without
        /// loss, so passing 3 stores 3.0. A fractional shift cannot be passed through here and must
        /// be set on the field afterwards.
        /// </summary>
        public ReportSettings(string title, string caption, double left, double top, long minSize, long maxSize, double scale, double margin, int columns, int rows, int paddingLeft, int paddingTop, int spacing, int gap, int minWidth, int minHeight, int maxWidth, int maxHeight, string footer, int footerLines, double threshold, double tolerance, double weight, double bias, double gain, double decay, double floor, double ceiling, double alpha, double beta, double gamma, double delta, double epsilon, double zeta, double eta, double theta, double kappa, double lambda, double mu, double nu, int mode, string format, int precision, int digits, int limit, int quota, int retries, int timeout, int interval, int batch, int window, int depth, int revision, double coefficient, string unit, int shift)
        {
            this.Title = title;
            this.Caption = caption;
            this.Left = left;
            this.Top = top;
            this.MinSize = minSize;
            this.MaxSize = maxSize;
            this.Scale = scale;
            this.Margin = margin;
            this.Columns = columns;
            this.Rows = rows;
            this.PaddingLeft = paddingLeft;
            this.PaddingTop = paddingTop;
            this.Spacing = spacing;
            this.Gap = gap;
            this.MinWidth = minWidth;
            this.MinHeight = minHeight;
            this.MaxWidth = maxWidth;
            this.MaxHeight = maxHeight;
            this.Footer = footer;
            this.FooterLines = footerLines;
            this.Threshold = threshold;
            this.Tolerance = tolerance;
            this.Weight = weight;
            this.Bias = bias;
            this.Gain = gain;
            this.Decay = decay;
            this.Floor = floor;
            this.Ceiling = ceiling;
            this.Alpha = alpha;
            this.Beta = beta;
            this.Gamma = gamma;
            this.Delta = delta;
            this.Epsilon = epsilon;
            this.Zeta = zeta;
            this.Eta = eta;
            this.Theta = theta;
            this.Kappa = kappa;
            this.Lambda = lambda;
            this.Mu = mu;
            this.Nu = nu;
            // Mode is stored as a bare int. No range is enforced here, so any meaning attached to
            // its values is up to the code that reads it.
            this.Mode = mode;
            this.Format = format;
            this.Precision = precision;
            this.Digits = digits;
            this.Limit = limit;
            this.Quota = quota;
            this.Retries = retries;
            this.Timeout = timeout;
            this.Interval = interval;
            this.Batch = batch;
            this.Window = window;
            this.Depth = depth;
            this.Revision = revision;
            this.Coefficient = coefficient;
            this.Unit = unit;
            // Fields after Shift are outside the constructor and keep their defaults.
            this.Shift = shift;
        }
    }
}
