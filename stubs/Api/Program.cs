// Stand-in for the LANBERO web API that LANBERO.Mobile.Application's handlers call: start with
// dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
Api.ApiServer.Build(args).Run();
