// Stand-in for Telerik UI for WPF's RadGridView: a DataGrid that raises Telerik's editing events from its own.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class RadGridView : DataGrid
    {
        public event EventHandler<GridViewCellValidatingEventArgs>? CellValidating;
        public event EventHandler<GridViewCellEditEndedEventArgs>? CellEditEnded;
        public event EventHandler<GridViewAddingNewEventArgs>? AddingNewDataItem;

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit)
                return;

            var cell = (DataGridCell)e.EditingElement.Parent;
            var validating = new GridViewCellValidatingEventArgs
            {
                Cell = cell,
                NewValue = e.EditingElement switch
                {
                    TextBox text => text.Text,
                    ComboBox combo => combo.SelectedValue,
                    _ => null
                }
            };
            CellValidating?.Invoke(this, validating);
            if (!validating.IsValid)
            {
                e.Cancel = true;
                e.EditingElement.ToolTip = validating.ErrorMessage;
                return;
            }
            // Raised once the value is in the item.
            Dispatcher.InvokeAsync(() => CellEditEnded?.Invoke(this, new GridViewCellEditEndedEventArgs { Cell = cell }));
        }

        protected override void OnInitializingNewItem(InitializingNewItemEventArgs e)
        {
            base.OnInitializingNewItem(e);
            // This is raised only after DataGrid has already built the item. A NewObject set by a
            // handler is therefore ignored, and Cancel just backs the row out on a later
            // dispatcher pass. Telerik raises the event first and inserts whatever NewObject a
            // handler supplies.
            var adding = new GridViewAddingNewEventArgs { NewObject = e.NewItem };
            AddingNewDataItem?.Invoke(this, adding);
            if (adding.Cancel)
                Dispatcher.InvokeAsync(() => CancelEdit(DataGridEditingUnit.Row));
        }
    }

    public class GridViewCellValidatingEventArgs : EventArgs
    {
        public DataGridCell Cell { get; init; } = null!;
        public object? NewValue { get; init; }
        public bool IsValid { get; set; } = true;
        public string? ErrorMessage { get; set; }
    }

    public class GridViewCellEditEndedEventArgs : EventArgs
    {
        public DataGridCell Cell { get; init; } = null!;
    }

    public class GridViewDataColumn : DataGridTextColumn
    {
        public BindingBase DataMemberBinding
        {
            get => Binding;
            set => Binding = value;
        }
    }

    public class GridViewComboBoxColumn : DataGridComboBoxColumn
    {
        public BindingBase DataMemberBinding
        {
            get => SelectedValueBinding;
            set => SelectedValueBinding = value;
        }

        public string SelectedValueMemberPath
        {
            get => SelectedValuePath;
            set => SelectedValuePath = value;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewAddingNewEventArgs : CancelEventArgs
    {
        public object? NewObject { get; set; }
    }
}
