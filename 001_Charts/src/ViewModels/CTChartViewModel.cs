/*
 * Loads the cooling archive rows for one piece id from the database and exposes them as chart
 * points, each with its target temperature and bands of plus or minus 10, 20 and 30 around it. The
 * constructor starts the load without awaiting it, so the collection is empty at first and is
 * filled later on the dispatcher. Bindings learn of the new distance range through Min and Max
 * notifications raised after filling. The four Show flags are only stored and announced here.
 */
using Valrolor.Cyvelin.Models;
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Valrolor.Cyvelin.ViewModels
{
    public class CTChartViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<ChartData> _chartPoints;
        private bool _showTarget = true;
        private bool _showBound10 = true;
        private bool _showBound20 = true;
        private bool _showBound30 = true;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public ObservableCollection<CoolingReport> CoolingReport { get; set; }

        public ObservableCollection<ChartData> ChartPoints
        {
            get => _chartPoints;
            // Min and Max are derived from the collection, so replacing it also announces them.
            set { _chartPoints = value; OnPropertyChanged(nameof(ChartPoints)); OnPropertyChanged(nameof(ChartPointsMin)); OnPropertyChanged(nameof(ChartPointsMax)); }
        }
        public bool ShowTarget
        {
            get => _showTarget;
            set { if (_showTarget != value) { _showTarget = value; OnPropertyChanged(nameof(ShowTarget)); } }
        }
        public bool ShowBound10
        {
            get => _showBound10;
            set { if (_showBound10 != value) { _showBound10 = value; OnPropertyChanged(nameof(ShowBound10)); } }
        }
        public bool ShowBound20
        {
            get => _showBound20;
            set { if (_showBound20 != value) { _showBound20 = value; OnPropertyChanged(nameof(ShowBound20)); } }
        }
        public bool ShowBound30
        {
            get => _showBound30;
            set { if (_showBound30 != value) { _showBound30 = value; OnPropertyChanged(nameof(ShowBound30)); } }
        }
        public double ChartPointsMin
        {
            // With no points the range falls back to 0 to 1 rather than calling Min on an empty
            // sequence, which would throw.
            get => ChartPoints.Any() ? ChartPoints.Min(p => p.Distance) : 0;
        }
        public double ChartPointsMax
        {
            get => ChartPoints.Any() ? ChartPoints.Max(p => p.Distance) : 1;
        }

        public CTChartViewModel(string pieceId)
        {
            // Must exist before the Min and Max getters run, since they read it directly.
            ChartPoints = new ObservableCollection<ChartData>();
            // 非同期でデータを取得
            LoadChartDataAsync(pieceId);
            CoolingReport = new ObservableCollection<CoolingReport>();
        }

        private async Task LoadChartDataAsync(string pieceId)
        {
            try
            {
                using var db = new AppDbContext();

                var data = await db.ValrolorCoolingArchives
                    .AsNoTracking()
                    .Where(x => x.PieceId.Trim() == pieceId.Trim())
                    .OrderBy(x => x.HeadOffset)
                    .Select(x => new ChartData
                    {
                        Distance = (double)x.HeadOffset,
                        Value = (double)x.DcTemp,
                        Target = (double)x.DcTempTarget,
                        Bound10Min = (double)x.DcTempTarget - 10.0,
                        Bound10Max = (double)x.DcTempTarget + 10.0,
                        Bound20Min = (double)x.DcTempTarget - 20.0,
                        Bound20Max = (double)x.DcTempTarget + 20.0,
                        Bound30Min = (double)x.DcTempTarget - 30.0,
                        Bound30Max = (double)x.DcTempTarget + 30.0
                    })
                    .ToListAsync();

                // An empty result makes Min throw InvalidOperationException, which the catch below
                // logs, leaving the chart empty.
                double minDistance = data.Min(d => d.Distance);
                double maxDistance = data.Max(d => d.Distance);

                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    ChartPoints.Clear();
                    foreach (var item in data)
                    {
                        // Every point carries the whole range; offsets 0, 5 and 12 give each item
                        // a start of 0 and a stop of 12.
                        item.DistanceStart = minDistance;
                        item.DistanceStop = maxDistance;
                        ChartPoints.Add(item);
                    }
                    // Clearing and adding change the collection's contents but not the property
                    // itself, so the derived range is announced by hand.
                    OnPropertyChanged(nameof(ChartPointsMin));
                    OnPropertyChanged(nameof(ChartPointsMax));
                });
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; nothing reaches the caller or the
                // view.
                Console.WriteLine("Error loading chart data: " + ex.Message);
            }
        }
    }
}
