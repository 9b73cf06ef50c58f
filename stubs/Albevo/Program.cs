// Stand-in for the ALBEVO server (not served here): start with --urls http://127.0.0.1:PORT.
var url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
Albevo.ServidorAlbevo.Crear(url).Run();
