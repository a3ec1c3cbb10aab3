// Stand-in for the airline's web API on 127.0.0.1. Start: dotnet run --project stubs/ApiServer [-- --port 5090]
IxlaZa.ApiServer.ApiServerApp.Build(args).Run();
