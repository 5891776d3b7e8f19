/*
 * Holds one editable cooling-strategy record for data binding, where each setter stores its value
 * and raises PropertyChanged only when the value actually changes. Validation covers only
 * duplicates: a caller decides whether the SteelGrade and Thickness pair repeats another row and
 * passes that result to SetDuplicateError. That method rebuilds the error store and raises
 * ErrorsChanged so bound views query GetErrors again. Setters never touch the error store, so a
 * duplicate error stays until SetDuplicateError is called again.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZalraTro.Models
{
public class CoolingStrategyRow : INotifyPropertyChanged, INotifyDataErrorInfo
{
    private int _id;
    private string _steelGrade = string.Empty;
    private decimal _thickness;
    private byte _strategy;
    private short _coolingRate1;
    private short _coolingRate2;
    private decimal _isothermalTime;
    private decimal _isothermalTemp;
    private decimal _ct;
    private bool _useFeedback;
    private string _station = string.Empty;
    private string _operator = string.Empty;

    public int Id
    {
        get => _id;
        set
        {
            // Assigning the current value returns early and raises no notification; for strings ==
            // compares content, not reference.
            if (_id == value) return;
            _id = value;
            OnPropertyChanged();
        }
    }

    public string SteelGrade
    {
        get => _steelGrade;
        set
        {
            if (_steelGrade == value) return;
            _steelGrade = value;
            OnPropertyChanged();
        }
    }

    public decimal Thickness
    {
        get => _thickness;
        set
        {
            if (_thickness == value) return;
            _thickness = value;
            OnPropertyChanged();
        }
    }

    public byte Strategy
    {
        get => _strategy;
        set
        {
            if (_strategy == value) return;
            _strategy = value;
            OnPropertyChanged();
        }
    }

    public short CoolingRate1
    {
        get => _coolingRate1;
        set
        {
            if (_coolingRate1 == value) return;
            _coolingRate1 = value;
            OnPropertyChanged();
        }
    }

    public short CoolingRate2
    {
        get => _coolingRate2;
        set
        {
            if (_coolingRate2 == value) return;
            _coolingRate2 = value;
            OnPropertyChanged();
        }
    }

    public decimal IsothermalTime
    {
        get => _isothermalTime;
        set
        {
            if (_isothermalTime == value) return;
            _isothermalTime = value;
            OnPropertyChanged();
        }
    }

    public decimal IsothermalTemp
    {
        get => _isothermalTemp;
        set
        {
            if (_isothermalTemp == value) return;
            _isothermalTemp = value;
            OnPropertyChanged();
        }
    }

    public decimal Ct
    {
        get => _ct;
        set
        {
            if (_ct == value) return;
            _ct = value;
            OnPropertyChanged();
        }
    }

    public bool UseFeedback
    {
        get => _useFeedback;
        set
        {
            if (_useFeedback == value) return;
            _useFeedback = value;
            OnPropertyChanged();
        }
    }

    public string Station
    {
        get => _station;
        set
        {
            if (_station == value) return;
            _station = value;
            OnPropertyChanged();
        }
    }

    public string Operator
    {
        get => _operator;
        set
        {
            if (_operator == value) return;
            _operator = value;
            OnPropertyChanged();
        }
    }

    // Property changed
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills prop with the calling property's name, so each setter announces
    /// itself without passing a string literal.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? prop = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));

    // Validation (if duplicate for binding)
    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    /// <summary>
    /// Maps a property name to its messages; only SetDuplicateError writes here, so the only keys
    /// ever present are "SteelGrade" and "Thickness".
    /// </summary>
    private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
    /// <summary>
    /// True exactly when the latest SetDuplicateError call passed true, because a false call leaves
    /// the dictionary empty.
    /// </summary>
    public bool HasErrors => _errors.Count > 0;

    public IEnumerable GetErrors(string? propertyName)
    {
        // A null name (a whole-object request) and a property without errors both fall through to
        // return null.
        if (propertyName != null && _errors.ContainsKey(propertyName))
            return _errors[propertyName];
        return null!;
    }

    public void SetDuplicateError(bool isDuplicate)
    {
        // Clearing first means a row that is no longer a duplicate loses its old messages, and a
        // true call rebuilds both entries from scratch.
        _errors.Clear();
        if (isDuplicate)
        {
            _errors["SteelGrade"] = new List<string> { "Duplicate SteelGrade + Thickness combination!" };
            _errors["Thickness"] = new List<string> { "Duplicate SteelGrade + Thickness combination!" };
        }

        // Both notifications fire in either case, so views remove error marks when the flag turns
        // false as well as showing them when it turns true.
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("SteelGrade"));
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs("Thickness"));
    }
}
}
