/*
 * Loads one piece's second cooling-rate readings from the archive table into a bindable collection
 * for a chart view, along with toggles for the target line and three tolerance bands. The
 * constructor starts the load without awaiting it, so the collection begins empty and fills later.
 * Any exception during the load is caught and only written to the console. The distance axis range
 * is derived from the loaded points and announced again once the fill finishes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using Valrolor.Cyvelin.Models;

namespace Valrolor.Cyvelin.ViewModels
{
    public class CR2ChartViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced only through the property setter, which also announces the derived axis limits
        /// that depend on it.
        /// </summary>
        private ObservableCollection<CRData> _cR2DataPoints;
        private bool _showTarget = true;
        private bool _showBound5 = true;
        private bool _showBound10 = true;
        private bool _showBound20 = true;
        private string _currentTargetText;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public ObservableCollection<CRData> CR2DataPoints
        {
            get => _cR2DataPoints;
            set
            {
                _cR2DataPoints = value;
                OnPropertyChanged("CR2DataPoints");
                OnPropertyChanged("ChartPointsMin");
                OnPropertyChanged("ChartPointsMax");
            }
        }
        /// <summary>
        /// The four toggles raise change notification only when the value actually changes, whereas
        /// CurrentTargetText raises it on every set.
        /// </summary>
        public bool ShowTarget { get => _showTarget; set { if (_showTarget != value) { _showTarget = value; OnPropertyChanged("ShowTarget"); } } }
        public bool ShowBound5 { get => _showBound5; set { if (_showBound5 != value) { _showBound5 = value; OnPropertyChanged("ShowBound5"); } } }
        public bool ShowBound10 { get => _showBound10; set { if (_showBound10 != value) { _showBound10 = value; OnPropertyChanged("ShowBound10"); } } }
        public bool ShowBound20 { get => _showBound20; set { if (_showBound20 != value) { _showBound20 = value; OnPropertyChanged("ShowBound20"); } } }
        public string CurrentTargetText { get => _currentTargetText; set { _currentTargetText = value; OnPropertyChanged("CurrentTargetText"); } }
        /// <summary>
        /// An empty collection yields an axis from 0 to 1, so the range is never zero-width;
        /// otherwise, distances 2, 5 and 9 give 2 and 9.
        /// </summary>
        public double ChartPointsMin => CR2DataPoints.Any() ? CR2DataPoints.Min(p => p.Distance) : 0;
        public double ChartPointsMax => CR2DataPoints.Any() ? CR2DataPoints.Max(p => p.Distance) : 1;

        public CR2ChartViewModel(string pieceId)
        {
            CR2DataPoints = new ObservableCollection<CRData>();
            // The task is discarded, so the constructor returns before any data arrives and load
            // errors surface only through the catch below.
            _ = LoadChartDataAsync(pieceId);
        }

        /// <summary>
        /// Loads all chart data from the archive, sorted by HeadOffset (distance) ascending, from the beginning.
        /// </summary>
        private async Task LoadChartDataAsync(string pieceId)
        {
            try
            {
                using var context = new AppDbContext();

                // Both ids are trimmed, so " A12 " matches "A12". Each bound is a fraction of the
                // row's own target: a target of 100 gives 95–105, 90–110 and 80–120.
                var data = await context.ValrolorCoolingArchives
                    .AsNoTracking()
                    .Where(x => x.PieceId.Trim() == pieceId.Trim())
                    .OrderBy(x => x.HeadOffset) // ✅ sort by distance
                    .Select(x => new CRData
                    {
                        Distance = (double)x.HeadOffset,
                        Value = (double)x.CoolingRate2,
                        Target = (double)x.CoolingRate2Target,
                        Bound5Min = (double)x.CoolingRate2Target * 0.95,
                        Bound5Max = (double)x.CoolingRate2Target * 1.05,
                        Bound10Min = (double)x.CoolingRate2Target * 0.9,
                        Bound10Max = (double)x.CoolingRate2Target * 1.1,
                        Bound20Min = (double)x.CoolingRate2Target * 0.8,
                        Bound20Max = (double)x.CoolingRate2Target * 1.2
                    })
                    .ToListAsync();

                // Calculate min and max distance
                var minDistance = data.Min(d => d.Distance);
                // If no rows match, Min throws on the empty list; the catch below logs it and the
                // collection stays empty.
                var maxDistance = data.Max(d => d.Distance);

                // Assign DistanceStart/DistanceStop to all points
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    // Clearing first means a repeated load replaces the points instead of
                    // appending duplicates. Every point gets the same start and stop, which is the
                    // full distance span of the loaded set.
                    CR2DataPoints.Clear();
                    foreach (var p in data)
                    {
                        p.DistanceStart = minDistance;
                        p.DistanceStop = maxDistance;
                        CR2DataPoints.Add(p);
                    }

                    // Notify the view to re-check min/max
                    OnPropertyChanged(nameof(ChartPointsMin));
                    OnPropertyChanged(nameof(ChartPointsMax));
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error loading chart data: {ex.Message}");
            }
        }
    }
}
