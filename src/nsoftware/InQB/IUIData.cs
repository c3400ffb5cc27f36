using System;

namespace nsoftware.InQB
{
    /// <summary>
    /// Named, typed values that UIBinder shows in controls and writes back.
    /// </summary>
    public interface IUIData
    {
        object GetData(string name);

        void SetData(string name, object val);
    }
}
