using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using LANBERO.Mobile.Infrastructure.Common.Validation;

namespace LANBERO.Mobile.Infrastructure.ViewModels.Identity;

public partial class RegisterViewModel : ObservableObject
{
    [ObservableProperty]
    private ValidatableObject<string> firstName = new();

    [ObservableProperty]
    private ValidatableObject<string> lastName = new();

    [ObservableProperty]
    private ValidatableObject<string> email = new();
    private readonly ISender sender;

    /// <summary>
    /// The page subscribes to this. Without a subscriber, the login navigation command does
    /// nothing.
    /// </summary>
    public event Func<Task>? GoToLoginPage;

    public RegisterViewModel(
        ISender sender
        )
    {
        this.sender = sender;
    }

    [RelayCommand]
    async Task NavigateToLoginPage()
    {
        if (GoToLoginPage is not null)
            await GoToLoginPage.Invoke();
    }

    [RelayCommand]
    async Task Signup()
    {
    }
}
