namespace Valrolor.Cyvelin.Models
{
    /// <summary>
    /// Same shape as ChartData, but its tolerance bands are 5, 10 and 20 percent rather than 10, 20
    /// and 30.
    /// </summary>
    public class CRData
    {
        public double Distance { get; set; }

        // Y للـ Iso‑Time الفعلى و part‑cooling و DT Pyrom
        public double Value { get; set; }

        // Target ثابت أو متغيرّ
        public double Target { get; set; }

        // حدود 5 % و 10 % و 20 %
        public double Bound5Min { get; set; }
        public double Bound10Min { get; set; }
        public double Bound20Min { get; set; }
        public double Bound5Max { get; set; }
        public double Bound10Max { get; set; }
        public double Bound20Max { get; set; }
        public double DistanceStart { get; set; }
        public double DistanceStop { get; set; }
    }
}
