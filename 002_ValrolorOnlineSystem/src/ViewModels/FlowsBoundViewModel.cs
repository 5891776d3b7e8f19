/*
 * Shows one stored ValrolorCoolingFlowsBound record as rows of minimum and maximum pairs and
 * writes the edited rows back. LoadData fetches the record through CoolingFlowService, or starts a
 * blank one, and reads properties Min1 to Max19 by reflection to build one row per index. SaveData
 * checks every row, copies the values back onto that same entity by reflection, stamps it and
 * hands it to SaveFlow. The entity kept in _flowsBound links the two steps.
 */
using DataLayer.Models.Database;
using GalaSoft.MvvmLight.Command;
using PropertyChanged;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Valrolor.Services;
namespace ZalraTro.ViewModels
{

  public class FlowsBoundViewModel:INotifyPropertyChanged
{
  private readonly CoolingFlowService _service;

  private ValrolorCoolingFlowsBound? _flowsBound;
  private ObservableCollection<FlowsBoundRow> _flowsBoundRows;


  public ObservableCollection<FlowsBoundRow> FlowsBoundRows
  {
    get => _flowsBoundRows;
    set
    {
      if (Equals(_flowsBoundRows, value)) return;
      _flowsBoundRows = value;
      OnPropertyChanged(nameof(FlowsBoundRows));
    }
  }
  public ICommand SaveCommand { get; }
  
  public FlowsBoundViewModel(CoolingFlowService service)
  {
    _service = service;
    FlowsBoundRows = new ObservableCollection<FlowsBoundRow>();
    SaveCommand = new RelayCommand(SaveData);
    LoadData();
  }

  #region Load
    private void LoadData()
    {
      _flowsBound = _service.GetFlow();
      if (_flowsBound == null)
        _flowsBound = new ValrolorCoolingFlowsBound(); // fallback empty
      FlowsBoundRows.Clear();

      // Map entity properties to rows
      for (int i = 1; i <= 19; i++)
      {
        var minProp = typeof(ValrolorCoolingFlowsBound).GetProperty($"Min{i}");
        var maxProp = typeof(ValrolorCoolingFlowsBound).GetProperty($"Max{i}");
        // A pair is listed only if both Min{i} and Max{i} exist, so a missing property drops that
        // index instead of failing.
        if (minProp == null || maxProp == null) continue;
        // The unboxing casts need int properties; a null value reads as 0.
        FlowsBoundRows.Add(new FlowsBoundRow
        {
          Index = i,
          Min = (int)(minProp?.GetValue(_flowsBound) ?? 0),
          Max = (int)(maxProp?.GetValue(_flowsBound) ?? 0)
        });
      }
    }

  #endregion

  #region Events

  private void SaveData()
  {
    var errors = new List<string>();

    foreach (var row in FlowsBoundRows)
    {
      // Equal bounds fail too: Min 5 with Max 5 gives an error for that flow.
      if (row.Min >= row.Max)
      {
        errors.Add($"• Flow{row.Index}: Min ({row.Min}) must be less than Max ({row.Max})");
      }
    }

    if (errors.Count > 0)
    {
      RadWindow.Alert(new DialogParameters
      {
        Header = "Validation Error",
        Content = "❌ Validation errors found:\n\n" + string.Join("\n", errors),
        OkButtonContent = "OK"
      });
      // Any error stops here, before the entity is touched.
      return; 
    }

    // Save only in memory first
    foreach (var r in FlowsBoundRows)
    {
      var minProp = typeof(ValrolorCoolingFlowsBound).GetProperty($"Min{r.Index}");
      var maxProp = typeof(ValrolorCoolingFlowsBound).GetProperty($"Max{r.Index}");
      minProp?.SetValue(_flowsBound, r.Min);
      maxProp?.SetValue(_flowsBound, r.Max);
    }
    // These stamps overwrite whatever the loaded record held.
    _flowsBound.LastUpd = DateTime.Now; // System time with seconds
    _flowsBound.Operator = "ControlCooling.exe";
    _flowsBound.Station = "LEVEL2-SERVER";

    // Call the generic service method
    try
    {
      // Errors are shown rather than thrown; the entity keeps the new values either way.
      _service.SaveFlow(_flowsBound);
      RadWindow.Alert(new DialogParameters
      {
        Header = "Success",
        Content = "✅ All data saved successfully.",
        OkButtonContent = "OK"
      });
    }
    catch (Exception ex)
    {
      RadWindow.Alert(new DialogParameters
      {
        Header = "Error",
        Content = "⚠ Error saving data: " + ex.Message,
        OkButtonContent = "OK"
      });
    }
    
  }
  #endregion Events

  public event PropertyChangedEventHandler? PropertyChanged;

  protected void OnPropertyChanged(string propertyName)
    => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
}
