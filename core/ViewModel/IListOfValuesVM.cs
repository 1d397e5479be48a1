using System.ComponentModel;

namespace ElviLor.ViewModel;

/// <summary>A list of values; DataChanged toggles on every reload so the client sees each one.</summary>
public interface IListOfValuesVM : INotifyPropertyChanged
{
    bool DataChanged { get; set; }
}
