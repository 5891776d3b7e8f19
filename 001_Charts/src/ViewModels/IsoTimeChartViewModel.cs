/*
 * Loads the isothermal-time archive rows for one piece into observable chart points, each with its
 * target and 5 %, 10 % and 20 % bands around it. Flags control whether the target and each band
 * are shown. The constructor creates an empty collection and then starts the load without awaiting
 * it. The load queries the database, computes the distance range, and fills the collection through
 * a dispatcher. It then raises change notifications for the axis limits. Any exception is only
 * written to the console, leaving the collection as it was.
 */
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using Valrolor.Cyvelin.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Valrolor.Cyvelin.ViewModels
{
    public class IsoTimeChartViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Chart points ordered by distance; filled in place by the loader, not replaced.
        /// </summary>
        private ObservableCollection<CRData> _cR2DataPoints;
        private bool _showTarget = true;
        private bool _showBound5 = true;
        private bool _showBound10 = true;
        private bool _showBound20 = true;
        private string _currentTargetText;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        public ObservableCollection<CRData> CR2DataPoints
        {
            get => _cR2DataPoints;
            // Replacing the collection also notifies the two axis-limit properties, because they
            // are computed from it.
            set
            {
                _cR2DataPoints = value;
                OnPropertyChanged(nameof(CR2DataPoints));
                OnPropertyChanged(nameof(ChartPointsMin));
                OnPropertyChanged(nameof(ChartPointsMax));
            }
        }

        public bool ShowTarget
        {
            get => _showTarget;
            set
            {
                // Notifies only on an actual change; the three bound flags below follow the same
                // pattern, and all four start as true.
                if (_showTarget != value)
                {
                    _showTarget = value;
                    OnPropertyChanged(nameof(ShowTarget));
                }
            }
        }

        public bool ShowBound5
        {
            get => _showBound5;
            set
            {
                if (_showBound5 != value)
                {
                    _showBound5 = value;
                    OnPropertyChanged(nameof(ShowBound5));
                }
            }
        }

        public bool ShowBound10
        {
            get => _showBound10;
            set
            {
                if (_showBound10 != value)
                {
                    _showBound10 = value;
                    OnPropertyChanged(nameof(ShowBound10));
                }
            }
        }

        public bool ShowBound20
        {
            get => _showBound20;
            set
            {
                if (_showBound20 != value)
                {
                    _showBound20 = value;
                    OnPropertyChanged(nameof(ShowBound20));
                }
            }
        }

        public string CurrentTargetText
        {
            get => _currentTargetText;
            set
            {
                // Unlike the flags, this raises PropertyChanged even when the value is unchanged.
                _currentTargetText = value;
                OnPropertyChanged(nameof(CurrentTargetText));
            }
        }

        /// <summary>
        /// On an empty collection the axis defaults to 0..1, so it keeps a nonzero span before data
        /// arrives.
        /// </summary>
        public double ChartPointsMin => CR2DataPoints.Any() ? CR2DataPoints.Min(p => p.Distance) : 0;
        public double ChartPointsMax => CR2DataPoints.Any() ? CR2DataPoints.Max(p => p.Distance) : 1;

        public IsoTimeChartViewModel(string pieceId)
        {
            // Must be set before the load starts, because the axis-limit getters and the loader
            // both dereference this collection.
            CR2DataPoints = new ObservableCollection<CRData>();
            // Fire-and-forget: the constructor returns before data arrives, and errors surface
            // only through the catch below.
            _ = LoadChartDataAsync(pieceId);
        }

        /// <summary>
        /// Both the stored and the given PieceId are trimmed before comparison. Rows are ordered by
        /// HeadOffset, and the bands scale the target. For example, a target of 40 gives 38–42,
        /// 36–44 and 32–48.
        /// </summary>
        private async Task LoadChartDataAsync(string pieceId)
        {
            try
            {
                using var context = new AppDbContext();

                // -------------------------------------------------
                // Iso‑Time & Targets (per piece)
                // -------------------------------------------------
                var data = await context.ValrolorCoolingArchives
                    .AsNoTracking()
                    .Where(x => x.PieceId.Trim() == pieceId.Trim())
                    .OrderBy(x => x.HeadOffset)
                    .Select(x => new CRData
                    {
                        Distance = (double)x.HeadOffset,
                        Value = (double)x.IsothermalTime,
                        Target = (double)x.IsothermalTimeTarget,

                        // الحدود محسوبة بنسبة من الـ Target:
                        Bound5Min = (double)x.IsothermalTimeTarget * 0.95,
                        Bound5Max = (double)x.IsothermalTimeTarget * 1.05,

                        Bound10Min = (double)x.IsothermalTimeTarget * 0.90,
                        Bound10Max = (double)x.IsothermalTimeTarget * 1.10,

                        Bound20Min = (double)x.IsothermalTimeTarget * 0.80,
                        Bound20Max = (double)x.IsothermalTimeTarget * 1.20
                    })
                    .ToListAsync();

                // احسب مدى القيم
                double minDistance = data.Min(d => d.Distance);
                // When no row matches, Min and Max throw InvalidOperationException. The catch then
                // logs it, and the collection stays empty.
                double maxDistance = data.Max(d => d.Distance);

                // Updates go through the dispatcher of the thread running this continuation, and
                // each Add raises its own collection-changed event.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                {
                    CR2DataPoints.Clear();
                    foreach (var item in data)
                    {
                        // Every point carries the same full distance range of the loaded data.
                        item.DistanceStart = minDistance;
                        item.DistanceStop = maxDistance;
                        CR2DataPoints.Add(item);
                    }

                    // إبلِغ الواجهة بالقيم الجديدة للـ XAxis
                    OnPropertyChanged(nameof(ChartPointsMin));
                    // In-place adds bypass the CR2DataPoints setter, so the axis limits must be
                    // re-announced here.
                    OnPropertyChanged(nameof(ChartPointsMax));
                });
            }
            catch (Exception ex)
            {
                // Only the message is written; the context is still disposed by the using
                // declaration.
                Console.WriteLine($"Error loading chart data: {ex.Message}");
            }
        }
    }
}
