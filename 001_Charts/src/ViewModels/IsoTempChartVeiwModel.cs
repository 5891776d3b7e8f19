/*
 * Loads the cooling archive rows for one piece from the database and exposes them as chart points,
 * each carrying its target and three percentage bands around that target. It also holds flags for
 * showing the target and band series, plus a target caption. The constructor creates an empty
 * collection and starts the load without waiting for it. The load then sets each point's shared
 * start and stop distances, refills the collection through the dispatcher and raises change
 * notices for the axis range properties. Load errors are only written to the console.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.EntityFrameworkCore;
using Valrolor.Cyvelin.Models;

namespace Valrolor.Cyvelin.ViewModels
{
    public class IsoTempChartVeiwModel : INotifyPropertyChanged
    {
        private ObservableCollection<CRData> _cR2DataPoints;

        // PropertyChanged event
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The setter also notifies ChartPointsMin and ChartPointsMax because both are computed
        /// from this collection. Clear and Add on the existing collection do not trigger that, so
        /// the load raises them itself.
        /// </summary>
        public ObservableCollection<CRData> CR2DataPoints
        {
            get { return _cR2DataPoints; }
            set
            {
                _cR2DataPoints = value;
                OnPropertyChanged(nameof(CR2DataPoints));
                OnPropertyChanged(nameof(ChartPointsMin));
                OnPropertyChanged(nameof(ChartPointsMax));
            }
        }

        private bool _showTarget = true;
        public bool ShowTarget
        {
            get { return _showTarget; }
            set
            {
                // Notifies only on an actual change, so setting the same value again fires no
                // event.
                if (_showTarget != value)
                {
                    _showTarget = value;
                    OnPropertyChanged(nameof(ShowTarget));
                }
            }
        }

        private bool _showBound5 = true;
        public bool ShowBound5
        {
            get { return _showBound5; }
            set
            {
                if (_showBound5 != value)
                {
                    _showBound5 = value;
                    OnPropertyChanged(nameof(ShowBound5));
                }
            }
        }

        private bool _showBound10 = true;
        public bool ShowBound10
        {
            get { return _showBound10; }
            set
            {
                if (_showBound10 != value)
                {
                    _showBound10 = value;
                    OnPropertyChanged(nameof(ShowBound10));
                }
            }
        }

        private bool _showBound20 = true;
        public bool ShowBound20
        {
            get { return _showBound20; }
            set
            {
                if (_showBound20 != value)
                {
                    _showBound20 = value;
                    OnPropertyChanged(nameof(ShowBound20));
                }
            }
        }

        private string _currentTargetText;
        public string CurrentTargetText
        {
            get { return _currentTargetText; }
            set
            {
                // Unlike the flags, this notifies on every set, even when the text is unchanged.
                _currentTargetText = value;
                OnPropertyChanged(nameof(CurrentTargetText));
            }
        }

        // Properties for dynamic ranges
        public double ChartPointsMin => CR2DataPoints.Any() ? CR2DataPoints.Min(p => p.Distance) : 0;
        /// <summary>
        /// An empty collection gives an axis range of 0 to 1 instead of a zero-width range.
        /// </summary>
        public double ChartPointsMax => CR2DataPoints.Any() ? CR2DataPoints.Max(p => p.Distance) : 1; // Ensure some range if empty

        public IsoTempChartVeiwModel(string pieceId)
        {
            // The collection must exist before the load starts because the range properties and
            // the load's Clear read it. The returned task is discarded, so the constructor returns
            // before any data arrives.
            CR2DataPoints = new ObservableCollection<CRData>();
            // Load data asynchronously without blocking the UI thread
            _ = LoadChartDataAsync(pieceId);
        }

        private async Task LoadChartDataAsync(string pieceId)
        {
            try
            {
                using var db = new DataLayer.Models.Database.AppDbContext();
                
                // IDs are trimmed on both sides so padded values still match. Bands are fixed
                // fractions of the target. For example, a target of 800 gives 760–840 for 5%,
                // 720–880 for 10% and 640–960 for 20%.
                var data = await db.ValrolorCoolingArchives
                    .AsNoTracking() // Optimization: Use AsNoTracking for read-only data
                    .Where(x => x.PieceId.Trim() == pieceId.Trim())
                    .OrderBy(x => x.HeadOffset)
                    .Select(x => new CRData 
                    { 
                        Distance = (double)x.HeadOffset,
                        Value = (double)x.IsothermalTemp,
                        Target = (double)x.IsothermalTempTarget,
                        Bound5Min = (double)x.IsothermalTempTarget * 0.95,
                        Bound5Max = (double)x.IsothermalTempTarget * 1.05,
                        Bound10Min = (double)x.IsothermalTempTarget * 0.90,
                        Bound10Max = (double)x.IsothermalTempTarget * 1.10,
                        Bound20Min = (double)x.IsothermalTempTarget * 0.80,
                        Bound20Max = (double)x.IsothermalTempTarget * 1.20
                    })
                    .ToListAsync();
                
                // When no rows match, Min throws on the empty list. The catch below handles it, so
                // the collection stays empty.
                var minDistance = data.Min(d => d.Distance);
                var maxDistance = data.Max(d => d.Distance);
                
                // CurrentDispatcher is the dispatcher of whichever thread runs this continuation,
                // and Invoke runs the update synchronously on it.
                Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    // Update Collection
                    CR2DataPoints.Clear();
                    foreach (var item in data)
                    {
                        // Every point gets the same overall start and stop distance, taken from
                        // the whole result set.
                        item.DistanceStart = minDistance;
                        item.DistanceStop = maxDistance;
                        CR2DataPoints.Add(item);
                    }
                    // Trigger updates for ranges
                    OnPropertyChanged(nameof(ChartPointsMin));
                    OnPropertyChanged(nameof(ChartPointsMax));
                });
            }
            catch (System.Exception ex)
            {
                // Only the message is logged and nothing is rethrown, so the view simply keeps
                // whatever points it had.
                System.Console.WriteLine($"Error loading chart data: {ex.Message}");
            }
        }
    }
}
