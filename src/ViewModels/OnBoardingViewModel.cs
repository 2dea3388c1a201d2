using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using LANBERO.Mobile.Infrastructure.Common.Interfaces;
using LANBERO.Mobile.Infrastructure.Controls.Models;

namespace LANBERO.Mobile.Infrastructure.ViewModels;

public partial class OnBoardingViewModel : ObservableObject
{
    private readonly IServiceProvider serviceProvider;

    [ObservableProperty]
    List<OnBoardingItem> onboardingItems = [];

    [ObservableProperty]
    private int position;

    private PeriodicTimer carouselTimer;

    public OnBoardingViewModel(IServiceProvider serviceProvider, IOnBoardingService onBoardingService)
    {
        this.serviceProvider = serviceProvider;

        OnboardingItems = onBoardingService.GetOnBoardingItems;

        CarouselRotateService();
    }

    /// <summary>
    /// The constructor starts this without awaiting it. It returns at the first wait, and the loop
    /// then advances the carousel every five seconds until leaving onboarding disposes the timer.
    /// </summary>
    private async void CarouselRotateService()
    {
        // With no items, no timer starts, which also keeps the modulo below from dividing by zero.
        if (OnboardingItems.Any())
        {
            using var timer = carouselTimer = new PeriodicTimer(TimeSpan.FromSeconds(5));
            // Wraps around the slides: with three items, Position goes 1, 2, 0, 1.
            while (await timer.WaitForNextTickAsync())
                Position = (Position + 1) % OnboardingItems.Count;
        }
    }

    [RelayCommand]
    Task NavigateToSignupPage()
    {
        // Replaces the root page instead of pushing, so the landing page starts a fresh navigation
        // stack; the onboarding page is gone, so its carousel stops.
        carouselTimer?.Dispose();
        if (Microsoft.Maui.Controls.Application.Current is not null)
            Microsoft.Maui.Controls.Application.Current.MainPage = new NavigationPage(AppInit.GetLandingPage(serviceProvider));

        return Task.CompletedTask;
    }
}
