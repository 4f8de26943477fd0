/*
 * Shows the documents of a mortgage request grouped by document type and lets the user add or
 * delete document photos. Initialize takes the type list from the mortgage directory, fetches
 * every document for the token and builds one FillDocumentsItemViewModel per type with the
 * documents whose TypeId matches. Each item gets OnAddedPhoto and OnDeletePhoto as callbacks. Each
 * callback starts its server call on a thread-pool task and returns at once. After an upload, the
 * document the server returns is appended to its item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using DorraVex.Core.Data.Entity.MortgageRequest.Fill;
using DorraVex.Core.Data.Managers.MortgageRequest;
using DorraVex.Core.Interceptors;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling.Items;
using DorraVex.Core.ViewModels.NavigationArgs.Mortgage;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Filling
{
        public class FillDocumentsViewMode : BasePageModel<MortgageRequestNavigationArgs>
        {
                private string _token;
                private readonly IMortgageRequestManager _mortgageRequestManager;

                public override string Title => AppStrings.MortgageFillDocumentsString;


                private MvxObservableCollection<FillDocumentsItemViewModel> _documents;

                public MvxObservableCollection<FillDocumentsItemViewModel> Documents
                {
                        get => _documents;
                        set => SetProperty(ref _documents, value);
                }


                public FillDocumentsViewMode(IMortgageRequestManager mortgageRequestManager)
                {
                        _mortgageRequestManager = mortgageRequestManager;
                }

                public override void Prepare(MortgageRequestNavigationArgs parameter)
                {
                        // Reads Token directly, so Prepare expects non-null navigation arguments.
                        _token = parameter.Token;
                }

                public override async Task Initialize()
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                var documentItems = new List<FillDocumentsItemViewModel>();
                                var directory = await _mortgageRequestManager.GetMortgageDirectory();
                                var documentTypes = directory.GetTypeDoc();
                                
                                var documents = await _mortgageRequestManager.GetDocumentsAsync(_token);
                                // Grouping follows the directory's types: for types A and B and
                                // documents with TypeId A, A and C, item A gets two documents, B
                                // gets an empty list, and the C document is in no item.
                                foreach (var docType in documentTypes)
                                {
                                        var docs = documents.Where(arg => arg.TypeId == docType.Id).ToList();
                                        var item = new FillDocumentsItemViewModel(docType.Name, docType.Id, docs, OnAddedPhoto, OnDeletePhoto);
                                        documentItems.Add(item);
                                }

                                // The whole collection is replaced at once, so the Documents
                                // binding receives a single property change rather than one per
                                // added item.
                                Documents = new MvxObservableCollection<FillDocumentsItemViewModel>(documentItems);
                        });
                        Loading = false;
                }

                
                
                
                /// <summary>
                /// Task.Run detaches the async delete so the synchronous callback returns
                /// immediately; the task is not awaited, so the item that called back gets neither
                /// result nor exception.
                /// </summary>
                private void OnDeletePhoto(MortgageDocumentEntity entity)
                {
                        System.Threading.Tasks.Task.Run(() => OnDeletePhotoAsync(entity));
                }

                private async Task OnDeletePhotoAsync(MortgageDocumentEntity entity)
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                // Only the server copy is deleted here; this method does not
                                // change Documents or the item.
                                await _mortgageRequestManager.DeleteDocumentAsync(_token, entity);
                        });
                        Loading = false;
                }
                
                
                
                
                private void OnAddedPhoto(string path, FillDocumentsItemViewModel itemViewModel)
                {
                        // Same detached pattern as OnDeletePhoto: the item's callback returns
                        // before the upload starts or finishes.
                        System.Threading.Tasks.Task.Run(() => OnAddPhotoAsync(path, itemViewModel));
                }

                private async Task OnAddPhotoAsync(string filePath, FillDocumentsItemViewModel itemViewModel)
                {
                        Loading = true;
                        await ExceptionInterceptor.Intercept(async () =>
                        {
                                // The item's TypeId decides the document type, and the item is
                                // updated only with the entity the server returns, after the
                                // upload completes.
                                var newDoc = await _mortgageRequestManager.AddDocumentAsync(_token, itemViewModel.TypeId, filePath);
                                itemViewModel.AddDocument(newDoc);
                        });
                        Loading = false;
                }
        }
}
