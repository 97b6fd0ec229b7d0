/*
 * Declares how the host starts an add-in, exposes its MapBasic application, and unloads it.
 */
using MapInfo.Types;

namespace QuickSearchAddin
{
    public interface IMapInfoProAddIn
    {

        void Initialize(IMapInfoPro mapInfoApplication, string mbxname);

        void Unload();
        IMapBasicApplication ThisApplication { get; set; }

    }
}
