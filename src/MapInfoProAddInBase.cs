using MapInfo.Types;
using System;

namespace QuickSearchAddin
{
    /// <summary>
    /// Base class of the add-in: keeps the host application that loads it and the MapBasic
    /// application of the loading MBX.
    /// </summary>
    public abstract class MapInfoProAddInBase : IMapInfoProAddIn
    {
        /// <summary>
        /// The host application, kept by Initialize.
        /// </summary>
        public IMapInfoPro MapInfoApplication { get; private set; }

        public IMapBasicApplication ThisApplication { get; set; }

        public virtual void Initialize(IMapInfoPro mapInfoApplication, string mbxname)
        {
            MapInfoApplication = mapInfoApplication;
            ThisApplication = mapInfoApplication.GetMapBasicApplication(mbxname);
        }

        public virtual void Unload()
        {
        }

        /// <summary>
        /// Outside a WPF process the "pack" scheme is unknown and a pack URI throws "Invalid port
        /// specified", so it is registered first where it is not yet known.
        /// </summary>
        public static Uri PathToUri(string path)
        {
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            return new Uri(path, UriKind.RelativeOrAbsolute);
        }
    }
}
