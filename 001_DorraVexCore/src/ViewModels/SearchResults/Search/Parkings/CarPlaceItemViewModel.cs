/*
 * Represents one car place whose status color is parsed from text on each read and whose tap opens
 * the complex details page for its Id.
 */
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs.Complex;
using DorraVex.Core.ViewModels.SearchResults.Complex;

namespace DorraVex.Core.ViewModels.SearchResults.Search.Parkings
{
	public class CarPlaceItemViewModel : SimpleViewModel
	{
		ICommand _clickCommand;

		public int Id { get; set; }
		public string StatusColorString { get; set; }
		public Color StatusColor => GetColor();
		public string Number { get; set; }
		/// <summary>
		/// The command is created on first access and reused afterwards.
		/// </summary>
		public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxAsyncCommand(Click));

		Color GetColor()
		{
			// Expects decimal parts such as "255,0,0", which gives opaque red; fewer than three
			// parts or a non-number part throws.
			var colors = StatusColorString.Split(',').Select(t => int.Parse(t)).ToArray();
			return Color.FromArgb(colors[0], colors[1], colors[2]);
		}

		async Task Click()
		{
			var navArgs = new ComplexDetailsNavigationArgs(Id, "123", "12.12.12", "Паркинг", true, PropertyType.Parking, BuildingType.New);
			await NavigateTo<ComplexDetailsViewModel, ComplexDetailsNavigationArgs>(navArgs);
		}
	}
}
