/*
 * Pairs a display name with a CabinetItemType; both values are set only by the constructor.
 */
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.ViewModels.Cabinet
{
    public class CabinetItemViewModel
    {
        public string Name { get; private set; }
        public CabinetItemType CabinetItemType { get; private set; }

        public CabinetItemViewModel(string name, CabinetItemType type)
        {
            CabinetItemType = type;
            Name = name;
        }
    }
}
