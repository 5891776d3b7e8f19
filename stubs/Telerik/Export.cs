// Stand-in for Telerik UI for WPF's image export and spreadsheet model: the PNG is rendered by WPF, the .xlsx written by ClosedXML.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ClosedXML.Excel;
using Telerik.Windows.Documents.Spreadsheet.Model;

namespace Telerik.Windows.Media.Imaging
{
    public static class ExportExtensions
    {
        public static void ExportToImage(this FrameworkElement element, Stream stream, BitmapEncoder encoder)
        {
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public class Workbook
    {
        internal XLWorkbook Document { get; } = new();

        public WorksheetCollection Worksheets => new(Document);
    }

    public class WorksheetCollection
    {
        private readonly XLWorkbook _document;

        internal WorksheetCollection(XLWorkbook document)
        {
            _document = document;
        }

        public Worksheet Add() => new(_document.AddWorksheet());
    }

    public class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
        {
            Cells = new Cells(sheet);
            Columns = new Columns(sheet);
        }

        public Cells Cells { get; }
        public Columns Columns { get; }
    }

    /// <summary>
    /// Its indexer returns a ClosedXML cell where Telerik's returns a CellSelection, so callers
    /// write values through ClosedXML's API.
    /// </summary>
    public class Cells
    {
        private readonly IXLWorksheet _sheet;

        internal Cells(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        // Telerik counts rows and columns from 0, ClosedXML from 1.
        public IXLCell this[int row, int column] => _sheet.Cell(row + 1, column + 1);
    }

    public class Columns
    {
        private readonly IXLWorksheet _sheet;

        internal Columns(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public ColumnSelection this[int column] => new(_sheet.Column(column + 1));
    }

    public class ColumnSelection
    {
        private readonly IXLColumn _column;

        internal ColumnSelection(IXLColumn column)
        {
            _column = column;
        }

        // Telerik's width is in pixels, ClosedXML's in characters of about 7 pixels.
        public void SetWidth(ColumnWidth width) => _column.Width = width.Value / 7;
    }

    public class ColumnWidth
    {
        public ColumnWidth(double value, bool isCustom)
        {
            Value = value;
            IsCustom = isCustom;
        }

        public double Value { get; }
        public bool IsCustom { get; }
    }
}

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
{
    public class XlsxFormatProvider
    {
        /// <summary>
        /// The timeout is ignored here, while Telerik's provider cancels an export that runs past
        /// it.
        /// </summary>
        public void Export(Workbook workbook, Stream output, TimeSpan timeout) => workbook.Document.SaveAs(output);
    }
}
