using LANBERO.Mobile.App;
using Phone;

// The host's part: on a phone the platform starts the app; here the phone stand-in does, and its
// screen is the console.
HeadlessPhone.Start(MauiProgram.CreateMauiApp).Run(Console.In, Console.Out);
