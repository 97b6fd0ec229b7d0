// Stand-in for the MapInfo Pro host's help viewer (Mapinfo.MiPro.Help): there is no viewer here,
// so each request is written to the console.
using System;

namespace Mapinfo.MiPro.Help
{
    public class HelpViewerInvoker
    {
        private readonly string _root;

        public HelpViewerInvoker(string root)
        {
            _root = root;
        }

        public void InvokeHelp(string collectionFile, string page, string searchText)
        {
            Console.WriteLine($"InvokeHelp: root {_root}, collection {collectionFile}, page {page}, search \"{searchText}\"");
        }
    }
}
