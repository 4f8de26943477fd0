/*
 * Wraps one memo entity as a node in a tree of banks, sections and files. A bank or section node
 * builds child view models for its nested memos when it is constructed, and hands each of them the
 * same three callbacks. Clicking such a node toggles expansion and asks the owner to show or hide
 * those children. A file node instead opens through the OpenFile callback, or it downloads the
 * file and hands it to the platform share sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using Xamarin.Essentials;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Managers.Interaction;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.NavigationArgs;
using DorraVex.Core.ViewModels.SearchResults.Object.Documents;
using static DorraVex.Core.ViewModels.MortgageSection.Memos.MemosViewModel;

namespace DorraVex.Core.ViewModels.MortgageSection.Memos
{
	public class MemoItemViewModel : SimpleViewModel
	{
		MemoItemEntity _entity;

		bool isExpanded;
		ICommand _clickCommand;
		ICommand _downloadCommand;

		List<MemoItemViewModel> _childrens;
		public string Title => _entity.Title;
		public string Url =>_entity.Url;
		public string BearerToken => _entity.BearerToken;
		/// <summary>
		/// A node counts as a file only when it is neither a bank nor a section. This decides
		/// whether children are built and what both commands do.
		/// </summary>
		public bool IsFile => (!_entity.IsBank && !_entity.IsSection);
		public bool IsBank => _entity.IsBank;
		public bool IsSection => _entity.IsSection;
		public string FileType { get; }

		public bool IsExpanded {
			get => isExpanded;
			set => SetProperty(ref isExpanded, value);
		}
		public ICommand ClickCommand => _clickCommand ?? (_clickCommand = new MvxCommand(OnClick));
		/// <summary>
		/// For banks and sections this returns the same cached click command as ClickCommand. Only
		/// file nodes get a separate download-and-share command.
		/// </summary>
		public ICommand DownloadCommand => !IsFile ? _clickCommand ?? (_clickCommand = new MvxCommand(OnClick)) : _downloadCommand ?? (_downloadCommand = new MvxAsyncCommand(DownloadAndShareFileAsync));
		public ShowSectionDetailsAsync ShowSectionDetailsCommand { get; }
		public HideSectionDetailsAsync HideSectionDetailsCommand { get; }
		public OpenFileAsync OpenFileCommand { get; }


		public MemoItemViewModel(MemoItemEntity entity,
			ShowSectionDetailsAsync showSectionDetails,
			HideSectionDetailsAsync hideSectionDetails,
			OpenFileAsync openFile)
		{
			_entity = entity;

			// Children are built recursively, so the whole subtree exists once the root is
			// created. File nodes leave the child list null.
			if (!IsFile)
			{
				_childrens = entity.Memos.Select(item => new MemoItemViewModel(item,
					showSectionDetails,
					hideSectionDetails,
					openFile)).ToList();
			}

			ShowSectionDetailsCommand = showSectionDetails;
			HideSectionDetailsCommand = hideSectionDetails;
			OpenFileCommand = openFile;

			if (IsFile)
			{
				// Only file nodes set this, so others keep null. Lower-casing turns "PDF" into
				// "pdf".
				FileType = entity.FileType.ToLower();
			}
		}

		void OnClick()
		{
			if (IsFile)
			{
				 OpenFileCommand(Url, BearerToken, Title);
			}
			else
			{
				IsExpanded = !IsExpanded;
				if (IsExpanded)
				{
					ShowSectionDetailsCommand(_childrens, this, IsBank);
				}
				else
				{
					HideSectionDetailsCommand(_childrens, this, IsBank);
				}
			}
		}

		public async System.Threading.Tasks.Task DownloadAndShareFileAsync()
		{
			 // The download is awaited before the try block. Only errors from building or sending
			 // the share request are caught and shown as an alert.
			 var fileName = await Mvx.IoCProvider.Resolve<IInteractionManager>()
				 .DownloadFileWithToken(Url, BearerToken);
			try
			{
				var file = new ShareFile(fileName);

				await Share.RequestAsync(new ShareFileRequest
				{
					Title = "Поделиться",
					File = file
				});

			}catch(Exception ex)
			{
				Dialog.Alert(ex.Message, null, "ОК");
			}

		}
	}
}
