/*
 * Holds the three child view models the window binds to, received through the constructor; each
 * setter notifies through MvvmLight's RaisePropertyChanged only when a different instance is
 * assigned.
 */
using GalaSoft.MvvmLight;

namespace ZalraTro.ViewModels
{
public class MainViewModel : ViewModelBase
{
    private CoolingStrategyViewModel _coolingStrategyVM;
    public CoolingStrategyViewModel CoolingStrategyVM
    {
        get => _coolingStrategyVM;
        set
        {
            if (Equals(_coolingStrategyVM, value)) return;
            _coolingStrategyVM = value;
            RaisePropertyChanged();
        }
    }

    private FlowsBoundViewModel _flowsBoundVM;
    public FlowsBoundViewModel FlowsBoundVM
    {
        get => _flowsBoundVM;
        set
        {
            if (Equals(_flowsBoundVM, value)) return;
            _flowsBoundVM = value;
            RaisePropertyChanged();
        }
    }

    private CoolingReportViewModel _coolingReportVM;
    public CoolingReportViewModel CoolingReportVM
    {
        get => _coolingReportVM;
        set
        {
            if (Equals(_coolingReportVM, value)) return;
            _coolingReportVM = value;
            RaisePropertyChanged();
        }
    }

    public MainViewModel(
        CoolingStrategyViewModel coolingStrategyVM,
        FlowsBoundViewModel flowsBoundVM,
        CoolingReportViewModel coolingReportVM)
    {
        // Assigning through the setters raises one notification per child, though nothing can have
        // subscribed to this new instance yet.
        CoolingStrategyVM = coolingStrategyVM;
        FlowsBoundVM = flowsBoundVM;
        CoolingReportVM = coolingReportVM;
    }
}
}
