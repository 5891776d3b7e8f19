/*
 * Loads the cooling rate 1 archive rows for one piece from the database and turns each row into a
 * chart point carrying its target and its ±5%, ±10% and ±20% bands. The points are exposed as an
 * observable collection for a bound chart. The constructor starts the load without awaiting it, so
 * the collection starts empty and is filled later. ChartPointsMin and ChartPointsMax are worked
 * out from the collection, and they are re-announced whenever it is replaced or refilled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks; // Required for Task
using Microsoft.EntityFrameworkCore; // Required for ToListAsync
using Valrolor.Cyvelin.Models; // Required for CRData
using DataLayer.Models.Database; // Required for AppDbContext

namespace Valrolor.Cyvelin.ViewModels
{
    public class CR1ChartViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<CRData> _cR1DataPoints;
        public ObservableCollection<CRData> CR1DataPoints
        {
            get => _cR1DataPoints;
            set
            {
                _cR1DataPoints = value;
                OnPropertyChanged(nameof(CR1DataPoints));
                OnPropertyChanged(nameof(ChartPointsMin)); // Notify that these properties have changed
                OnPropertyChanged(nameof(ChartPointsMax));
            }
        }

        private bool _showTarget = true;
        /// <summary>
        /// Notifies only on a real change, and the other Show flags follow the same pattern.
        /// </summary>
        public bool ShowTarget { get => _showTarget; set { if (_showTarget != value) { _showTarget = value; OnPropertyChanged(nameof(ShowTarget)); } } }

        private bool _showBound5 = true;
        public bool ShowBound5 { get => _showBound5; set { if (_showBound5 != value) { _showBound5 = value; OnPropertyChanged(nameof(ShowBound5)); } } }

        private bool _showBound10 = true;
        public bool ShowBound10 { get => _showBound10; set { if (_showBound10 != value) { _showBound10 = value; OnPropertyChanged(nameof(ShowBound10)); } } }

        private bool _showBound20 = true;
        public bool ShowBound20 { get => _showBound20; set { if (_showBound20 != value) { _showBound20 = value; OnPropertyChanged(nameof(ShowBound20)); } } }

        private string _currentTargetText;
        public string CurrentTargetText
        {
            get => _currentTargetText;
            // Unlike the Show flags, this notifies even when the same text is assigned again.
            set { _currentTargetText = value; OnPropertyChanged(nameof(CurrentTargetText)); }
        }

        public double ChartPointsMin
        {
            get
            {
                // An empty collection gives the range 0 to 1 (see ChartPointsMax), so Min and Max
                // are never called on an empty sequence, which would throw.
                if (!CR1DataPoints.Any()) return 0;
                return CR1DataPoints.Min(p => p.Distance);
            }
        }

        public double ChartPointsMax
        {
            get
            {
                if (!CR1DataPoints.Any()) return 1;
                return CR1DataPoints.Max(p => p.Distance);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public CR1ChartViewModel(string pieceId)
        {
            CR1DataPoints = new ObservableCollection<CRData>();
            // The constructor returns before any data arrives, and load errors are caught inside
            // the method.
            _ = LoadChartDataAsync(pieceId);
        }

        private async Task LoadChartDataAsync(string pieceId)
        {
            try
            {
                using (var db = new AppDbContext())
                {
                    // Both sides are trimmed so padded ids still match, and rows are sorted by
                    // HeadOffset so points run in distance order. For example, a target of 50
                    // gives bands of 47.5–52.5, 45–55 and 40–60.
                    var data = await db.ValrolorCoolingArchives
                        .AsNoTracking()
                        .Where(x => x.PieceId.Trim() == pieceId.Trim())
                        .OrderBy(x => x.HeadOffset)
                        .Select(x => new CRData
                        {
                            Distance = (double)x.HeadOffset,
                            Value = (double)x.CoolingRate1,
                            Target = (double)x.CoolingRate1Target,
                            Bound5Min = (double)x.CoolingRate1Target * 0.95,
                            Bound5Max = (double)x.CoolingRate1Target * 1.05,
                            Bound10Min = (double)x.CoolingRate1Target * 0.90,
                            Bound10Max = (double)x.CoolingRate1Target * 1.10,
                            Bound20Min = (double)x.CoolingRate1Target * 0.80,
                            Bound20Max = (double)x.CoolingRate1Target * 1.20
                        })
                        .ToListAsync();

                    // Capture the distance range before switching to the UI thread.
                    double minDistance = data.Min(d => d.Distance);
                    // If no rows match, Min above throws InvalidOperationException, which the
                    // catch handles, and the collection keeps its previous contents.
                    double maxDistance = data.Max(d => d.Distance);

                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        // The collection instance is kept rather than replaced, so the
                        // CR1DataPoints setter does not run and its notifications are not raised.
                        CR1DataPoints.Clear();
                        foreach (CRData crData in data)
                        {
                            // Set the new properties on each point before adding it to the collection.
                            crData.DistanceStart = minDistance;
                            // Every point gets the same start and stop, the full distance range of
                            // this piece.
                            crData.DistanceStop = maxDistance;
                            CR1DataPoints.Add(crData);
                        }

                        // These are raised by hand because the range changed while the collection
                        // reference stayed the same.
                        OnPropertyChanged(nameof(ChartPointsMin));
                        OnPropertyChanged(nameof(ChartPointsMax));
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the chart shows whatever it held
                // before.
                Console.WriteLine($"Error loading chart data: {ex.Message}");
            }
        }
    }
}
