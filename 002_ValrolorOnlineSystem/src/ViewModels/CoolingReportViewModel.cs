/*
 * Backs the cooling report view with one page of CoolingReport rows read from the database.
 * LoadCoolingReportsAsync sets IsLoading, counts the matching rows into TotalItems, then runs an
 * Oracle ROW_NUMBER query for the requested page, ordered by LAST_UPD newest first and then
 * PIECE_ID, and replaces CoolingReports with a new collection. Each property raises
 * PropertyChanged only when its value actually changes.
 */
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telerik.Windows.Controls;

namespace ZalraTro.ViewModels
{
    public class CoolingReportViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced wholesale on each load rather than edited in place, so the setter's
        /// notification is what tells bindings a new page arrived.
        /// </summary>
        private ObservableCollection<CoolingReport> _coolingReports = new ObservableCollection<CoolingReport>();
        public ObservableCollection<CoolingReport> CoolingReports
        {
            get => _coolingReports;
            private set
            {
                if (Equals(_coolingReports, value))
                    return;

                _coolingReports = value;
                OnPropertyChanged(nameof(CoolingReports));
            }
        }


        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value) return;

                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// One-based page number; the load uses its pageIndex argument, not this property.
        /// </summary>
        private int _pageIndex = 1;

        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                if (_pageIndex == value) return;

                _pageIndex = value;
                OnPropertyChanged(nameof(PageIndex));
            }
        }

        private int _totalItems;

        public int TotalItems
        {
            get => _totalItems;
            set
            {
                if (_totalItems == value) return;

                _totalItems = value;
                OnPropertyChanged(nameof(TotalItems));
            }
        }


        /// <summary>
        /// Rows per page; the load reads it through the field when computing the row range.
        /// </summary>
        private int _pageSize = 100;
        public int PageSize
        {
            get => _pageSize;
            set
            {
                if (_pageSize != value)
                {
                    _pageSize = value;
                    OnPropertyChanged(nameof(PageSize));
                }
            }
        }

        

        /// <summary>
        /// pageIndex is one-based; search filters by PieceId substring, and null means no filter.
        /// </summary>
        public async Task LoadCoolingReportsAsync(int pageIndex = 1,
             string? search = null)
        {
            IsLoading = true;

            try
            {
                using var context = new AppDbContext();
                
            

                // تعداد کل
                if(search is null)
                    TotalItems = await context.CoolingReports.CountAsync();
                else
                    TotalItems = await context.CoolingReports.Where(cr => cr.PieceId.Contains(search)).CountAsync();

                // Maps the one-based page to an inclusive ROW_NUMBER range: pageIndex 3 with
                // PageSize 100 gives rows 201 to 300.
                int startRow = (pageIndex - 1) * _pageSize + 1;
                int endRow = pageIndex * _pageSize;
                // Values are bound as Oracle parameters rather than spliced into the text; the
                // inner query numbers every matching row before the outer WHERE keeps only the
                // page.
                var raw = $@"
                            SELECT *
                            FROM (
                                SELECT r.*, ROW_NUMBER() OVER (ORDER BY LAST_UPD DESC, PIECE_ID ASC) AS rn
                                FROM HSM_CYVELIN.COOLING_REPORT r
                                WHERE r.piece_id LIKE :search
                            ) t
                            WHERE t.rn BETWEEN :startRow AND :endRow";


                // With search null the pattern becomes "%%", since C# concatenates null as an
                // empty string.
                var list = await context.CoolingReports
                    .FromSqlRaw(raw,
                        new OracleParameter("search", "%" + search + "%"),
                        new OracleParameter("startRow", startRow),
                        new OracleParameter("endRow", endRow))
                    .AsNoTracking()
                    .ToListAsync();

                CoolingReports = new ObservableCollection<CoolingReport>(list);
            }
            catch (Exception)
            {
                // Any failure in counting or fetching ends here with a generic alert;
                // CoolingReports and TotalItems keep whatever values they held or had already been
                // given.
                RadWindow.Alert(new DialogParameters
                {
                    Content = "Error accessing the database. Please check your connection and try again.",
                    Header = "Database Error",
                    OkButtonContent = "OK"
                });
            }
            finally
            {
                // Runs on success and failure so the busy indicator is always cleared.
                IsLoading = false;
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }


}
