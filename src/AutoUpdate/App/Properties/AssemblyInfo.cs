using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UpdateApp.Tests")]
