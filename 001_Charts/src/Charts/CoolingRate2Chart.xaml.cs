/*
 * Shows the reading of the "Actual" series at the trackball position and saves the chart as a PNG
 * image or as an XLSX sheet of CR2ChartViewModel.CR2DataPoints. The save handler runs in a
 * thread-pool task. Creating and showing the dialog, rendering the chart and building the workbook
 * from DataContext are all sent to the UI thread. The XLSX write itself runs on the worker,
 * against the open file stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Media.Imaging;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using Valrolor.Cyvelin.ViewModels;

namespace Valrolor.Cyvelin.Charts
{
    public partial class CoolingRate2Chart : UserControl
    {
        public CoolingRate2Chart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Values are shown with F0, which rounds to whole numbers, so an X of 152.4 shows as 152.
        /// </summary>
        private void OnTrackInfoUpdated(object sender, TrackBallInfoEventArgs e)
        {
            try
            {
                // Series is read without a null check, so a null Series throws and lands in the
                // catch, which clears both labels.
                var actualPoint = e.Context.DataPointInfos.FirstOrDefault(info => info.Series.DisplayName == "Actual")?.DataPoint as ScatterDataPoint;

                if (actualPoint != null)
                {
                    lblDistance.Text = actualPoint.XValue.ToString("F0");
                    // A missing Y value sets lblActual.Text to null, while the distance is still
                    // shown.
                    lblActual.Text = actualPoint.YValue?.ToString("F0");
                }
                else
                {
                    lblDistance.Text = string.Empty;
                    lblActual.Text = string.Empty;
                }
            }
            catch
            {
                lblDistance.Text = string.Empty;
                lblActual.Text = string.Empty;
            }
        }

        /// <summary>
        /// Every failure in the task shows up as an alert with the exception message, instead of
        /// faulting this async void handler.
        /// </summary>
        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            await Task.Run(async () =>
            {
                try
                {
                    SaveFileDialog saveFileDialog = Dispatcher.Invoke(() => new SaveFileDialog
                    {
                        Filter = "PNG Images (*.png)|*.png|Excel Worksheets (*.xlsx)|*.xlsx",
                        Title = "Save Temperature Chart"
                    });

                    // False or null from ShowDialog both mean cancel, and no file is opened.
                    if (Dispatcher.Invoke(() => saveFileDialog.ShowDialog(Window.GetWindow(this))) != true)
                        return;

                    // The format follows the lower-cased typed extension. Any other extension
                    // leaves the created file empty and still shows the success alert.
                    string extension = Path.GetExtension(saveFileDialog.FileName).ToLower();
                    using (Stream fileStream = saveFileDialog.OpenFile())
                    {
                        if (extension == ".png")
                        {
                            await Dispatcher.InvokeAsync(() =>
                            {
                                // ExportToImage renders the control, so it runs on the UI thread
                                // while writing into the worker's stream. That stream stays open
                                // until this await completes.
                                radChart.ExportToImage(fileStream, new PngBitmapEncoder());
                            });
                        }
                        else if (extension == ".xlsx")
                        {
                            // The workbook is built on the UI thread because it reads DataContext.
                            // Serialization then runs on the worker with a one-minute timeout.
                            Workbook workbook = await Dispatcher.InvokeAsync(CreateWorkbook);
                            XlsxFormatProvider provider = new XlsxFormatProvider();
                            provider.Export(workbook, fileStream, TimeSpan.FromMinutes(1));
                        }
                    }

                    await Dispatcher.InvokeAsync(() =>
                    {
                        // The same success message is shown for both PNG and XLSX saves.
                        RadWindow.Alert("Image saved successfully");
                    });
                }
                catch (Exception ex)
                {
                    await Dispatcher.InvokeAsync(() =>
                    {
                        RadWindow.Alert(ex.Message);
                    });
                }
            });
        }
        /// <summary>
        /// Returns null unless DataContext is a CR2ChartViewModel. It writes the headers in row 0
        /// and one point per row from row 1, in columns 0 to 8.
        /// </summary>
        private Workbook CreateWorkbook()
        {
            if (DataContext is not CR2ChartViewModel viewModel)
                return null;

            Workbook workbook = new Workbook();
            var sheet = workbook.Worksheets.Add();

            // Add Headers
            sheet.Cells[0, 0].SetValue("Distance (m)");
            sheet.Cells[0, 1].SetValue("Actual Value");
            sheet.Cells[0, 2].SetValue("Target");
            sheet.Cells[0, 3].SetValue("Bound5Min");
            sheet.Cells[0, 4].SetValue("Bound5Max");
            sheet.Cells[0, 5].SetValue("Bound10Min");
            sheet.Cells[0, 6].SetValue("Bound10Max");
            sheet.Cells[0, 7].SetValue("Bound20Min");
            sheet.Cells[0, 8].SetValue("Bound20Max");

            // Populate Data
            int row = 1;
            // Points are written in enumeration order, and an empty collection yields a sheet with
            // only the header row.
            foreach (var data in viewModel.CR2DataPoints)
            {
                sheet.Cells[row, 0].SetValue(data.Distance);
                sheet.Cells[row, 1].SetValue(data.Value);
                sheet.Cells[row, 2].SetValue(data.Target);
                sheet.Cells[row, 3].SetValue(data.Bound5Min);
                sheet.Cells[row, 4].SetValue(data.Bound5Max);
                sheet.Cells[row, 5].SetValue(data.Bound10Min);
                sheet.Cells[row, 6].SetValue(data.Bound10Max);
                sheet.Cells[row, 7].SetValue(data.Bound20Min);
                sheet.Cells[row, 8].SetValue(data.Bound20Max);
                row++;
            }

            // Set column widths
            for (int col = 0; col <= 8; col++)
            {
                // Each of the nine data columns gets a custom width of 120.
                sheet.Columns[col].SetWidth(new ColumnWidth(120, true));
            }
            return workbook;
        }
    }
}
