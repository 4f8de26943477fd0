/*
 * Sends REST calls for derived services through one RestClient, adding device and application
 * headers plus cached tokens. The JWT lives in Preferences under JWTCacheKey. When it is missing
 * or the server reports 401, GetJWTAsync posts receiveJ through the generic ExecuteAsync and
 * caches the reply, and the caller's loop retries within three passes. The session token under
 * TokenCacheKey is stored by CacheToken, sent as X-TOKEN and dropped on error code 105.
 */
using Newtonsoft.Json;
using PCLAppConfig;
using RestSharp;
using RestSharp.Authenticators;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;
using DorraVex.Core.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mime;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Essentials;

namespace DorraVex.Core.Data.Services.Rest.Abstract
{
    public abstract class BaseRestService
    {
        #region -- Fields --
		
        /// <summary>
        /// Shared by every call of this instance; its base URL, user agent and, after
        /// DownloadDataWithToken, its authenticator carry over to later requests.
        /// </summary>
        private readonly IRestClient restClient;
        
        private string _lastRequestUrl;

        /// <summary>
        /// Timeout is in milliseconds, so the default waits 30 seconds; a longRequest call sets
        /// 150000 ms on that request alone.
        /// </summary>
        protected BaseRestService(int timeOut = 30000)
        {
            restClient = new RestClient
            {
                Timeout = timeOut
            };
        }

        public bool HasExtraToken => true;

        private static string DecodeEncodedNonAsciiCharacters(string value)
        {
	        return Regex.Replace(value, @"\\u(?<Value>[a-zA-Z0-9]{4})",
		        m => int.TryParse(m.Groups["Value"].Value, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out var i) ? ((char)i).ToString() : String.Empty);
        }
        
        /// <summary>
        /// Prints a Markdown-style report of parameters, URL, status, timing, headers and body to
        /// the console from a Task.Run that is not awaited, so the caller continues at once.
        /// </summary>
        protected void WriteInOutput(IRestRequest restRequest, IRestResponse response, Stopwatch stopwatch, HttpContent postData = null)
        {
			Task.Run(async () =>
			{
				var requestUrl = restRequest.Resource;
				var responseMessage = DecodeEncodedNonAsciiCharacters(response.Content ?? string.Empty);

				string formatedOutput = string.Empty;
				formatedOutput += Environment.NewLine + Environment.NewLine;
				formatedOutput += $"# REQUEST {Environment.NewLine + Environment.NewLine}";

				var responseHeaders = response.Headers;

				var requestParams = string.Empty;

				foreach (var parameter in restRequest.Parameters)
				{
					// X-TOKEN and JWT header values print as *** so the log shows they were sent
					// without their contents.
					var isSecret = parameter.Name == "X-TOKEN" || parameter.Name == "X-Application-J";
					var value = isSecret ? "***" : parameter.Value;
					requestParams += $"{parameter.Name}: {value}{Environment.NewLine}";
				}


				formatedOutput += $"## Request parameters{Environment.NewLine}```{Environment.NewLine}{requestParams}{Environment.NewLine}```{Environment.NewLine}{Environment.NewLine}";

				formatedOutput += $"## Url{Environment.NewLine}`{requestUrl}`{Environment.NewLine}{Environment.NewLine}";


				formatedOutput +=$"## Status code{Environment.NewLine}`{(int)response.StatusCode} {response.StatusCode}`{Environment.NewLine}{Environment.NewLine}";

				if (postData != null)
				{
					var requestMessage = await postData.ReadAsStringAsync();
					formatedOutput += $"## Request message{Environment.NewLine}" + $"`{requestMessage}`{Environment.NewLine}{Environment.NewLine}";
				}

				formatedOutput += 
				          $"## Time{Environment.NewLine}" +
				          $"`{stopwatch.ElapsedMilliseconds} ms`{Environment.NewLine}{Environment.NewLine}";
				formatedOutput += $"# RESPONSE{Environment.NewLine}{Environment.NewLine}";
				formatedOutput += $"## Response length{Environment.NewLine}`{responseMessage?.Length ?? 0}`{Environment.NewLine}{Environment.NewLine}";

				formatedOutput += $"## Response headers{Environment.NewLine}```{Environment.NewLine}{JsonConvert.SerializeObject(responseHeaders)}{Environment.NewLine}```{Environment.NewLine}{Environment.NewLine}";

				formatedOutput += $"## Response message{Environment.NewLine}```{Environment.NewLine}{responseMessage}{Environment.NewLine}```{Environment.NewLine}{Environment.NewLine}";

				Console.WriteLine(formatedOutput);
			});
		}

		#endregion

		#region -- Public methods --

		/// <summary>
		/// When HasConnection() reports no connection it returns IsSuccessful false without sending
		/// anything. Otherwise headers and X-TOKEN are added once. Each pass that has to fetch a
		/// JWT or answer a 401 uses one of three passes, and three such passes in a row end in
		/// BadResponceException with JWTError. The receiveJ request goes through without a JWT so
		/// GetJWTAsync can work. Any exception, including those thrown below, is traced and
		/// rethrown, never retried.
		/// </summary>
		public async Task<ResponseDto<TResult>> ExecuteAsync<TResult>(IRestRequest restRequest, bool throwException = true, bool longRequest = false, CancellationToken token = default, bool useMock = false)
        {
	        if (!Connectivity.NetworkAccess.HasConnection()) return new ResponseDto<TResult> { IsSuccessful = false };
            SetupRestClientUrl();

            AddBaseHeaders(restRequest);
            TryAddTokenHeader(restRequest);

            for (var tryCount = 0; tryCount < 3; tryCount++)
            {
                try
                {
	                // Checked on every pass so a token fetched on the previous pass is used; an
	                // existing header is overwritten, not added again.
	                if (!TryAddJWTHeader(restRequest))
	                {
		                if (!restRequest.Resource.Contains("receiveJ"))
		                {
			                await GetJWTAsync();
			                continue;
		                }
	                }

	                if (longRequest)
	                {
		                restRequest.Timeout = 150000;
	                }
	                
                    _lastRequestUrl = restRequest.Resource;
                    // Cancelling stops the wait, not the request: RestSharp cancels by aborting its
                    // HttpWebRequest, and on .NET that abort throws from the caller's Cancel().
                    var response = await restClient.ExecuteTaskAsync(restRequest).WaitAsync(token)
						.ConfigureAwait(false);
                    // Both results are parsed from the same body. With throwException false, an
                    // error body other than 105 or 401 falls through to the return below with
                    // whatever Data parsed, and IsSuccessful still reflects only the transport
                    // result.
                    var (data, errorResponse) = TryDeserializeObject<TResult>(response.Content);
					if (errorResponse?.Error != null)
					{
						// Error 105 removes the cached session token, so later calls go out
						// without X-TOKEN, and it ends this call whatever throwException says.
						if (errorResponse.Error.ErrorCode == 105)
						{
							ClearToken();
							throw new AuthenticationException(errorResponse.Error.ErrorMessage);
						}

						// Code 401 means the access token expired; get a new one and try again. The
						// token request itself is not retried, since it would only ask for itself.
						if (errorResponse.Error.ErrorCode == 401 && !restRequest.Resource.Contains("receiveJ"))
						{
							await GetJWTAsync();
							continue;
						}

						if (throwException)
						{
							new Exception($"{errorResponse.Error.ErrorMessage}").Source = $"BaseRestService.ExecuteAsync";
							throw new BadResponceException(errorResponse.Error.ErrorMessage)
							{
								Request = restRequest,
								Response = response
							};
						}
					}

					return new ResponseDto<TResult>()
                    {
                        IsSuccessful = response.IsSuccessful,
                        StatusCode = response.StatusCode,
                        Data = data,
                    };
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception);
                    throw;
                }
            }
            
            new Exception($"{AppStrings.JWTError}").Source = $"BaseRestService.ExecuteAsync";
            // Reached only when all three passes ended in continue; no reply is kept, so Response
            // is null.
            throw new BadResponceException(AppStrings.JWTError)
            {
	            Request = restRequest,
	            Response = null
            };
		}

		/// <summary>
		/// Non-generic variant that reads no body. It retries on an HTTP 401 status instead of a
		/// body error code and rethrows RestSharp's ErrorException when throwException is true. It
		/// has no try/catch, and a 401 on each of three passes ends in BadResponceException.
		/// </summary>
		public async Task<ResponseDto> ExecuteAsync(IRestRequest restRequest, bool throwException = true)
		{
			if (!Connectivity.NetworkAccess.HasConnection()) return new ResponseDto { IsSuccessful = false };
			SetupRestClientUrl();
			AddBaseHeaders(restRequest);
			TryAddTokenHeader(restRequest);
			
			for (var tryCount = 0; tryCount < 3; tryCount++)
			{
				if (!TryAddJWTHeader(restRequest))
				{
					if (!restRequest.Resource.Contains("receiveJ"))
					{
						await GetJWTAsync();
						continue;
					}
				}

				var response = await restClient.ExecuteTaskAsync(restRequest);

				if (response.StatusCode == HttpStatusCode.Unauthorized)
				{
					await GetJWTAsync();
					continue;
				}

				if (throwException && response.ErrorException.IsNotNull())
				{
					throw response.ErrorException;
				}

				return new ResponseDto
				{
					IsSuccessful = response.IsSuccessful,
					StatusCode = response.StatusCode
				};
			}

			new Exception($"{AppStrings.JWTError}").Source = $"BaseRestService.ExecuteAsync";
			throw new BadResponceException(AppStrings.JWTError)
			{
				Request = restRequest,
				Response = null
			};
		}
        
        /// <summary>
        /// Unlike ExecuteAsync, every request needs a cached JWT, with no receiveJ exemption. The
        /// bytes returned by the client's DownloadData are discarded, so the result only says
        /// whether it threw. Three passes without a token report failure instead of throwing.
        /// </summary>
        public async Task<ResponseDto> DownloadData(IRestRequest restRequest, bool throwException = true, bool longRequest = false, CancellationToken token = default)
        {
	        if (!Connectivity.NetworkAccess.HasConnection()) return new ResponseDto { IsSuccessful = false };
	        SetupRestClientUrl();
	        AddBaseHeaders(restRequest);
	        TryAddTokenHeader(restRequest);

	        for (var tryCount = 0; tryCount < 3; tryCount++)
	        {
		        try
		        {
			        if (!TryAddJWTHeader(restRequest))
			        {
				        await GetJWTAsync();
				        continue;
			        }

			        if (longRequest)
			        {
				        restRequest.Timeout = 150000;
			        }

			        _lastRequestUrl = restRequest.Resource;

			        try
			        {
				        restClient.DownloadData(restRequest, true);
				        return new ResponseDto
				        {
					        IsSuccessful = true
				        };
			        }
			        catch (Exception)
			        {
				        return new ResponseDto
				        {
					        IsSuccessful = false
				        };
			        }
		        }
		        catch (Exception exception)
		        {
			        Trace.WriteLine(exception);
			        throw;
		        }
	        }

	        return new ResponseDto
	        {
		        IsSuccessful = false
	        };
	    }
        
		/// <summary>
		/// Downloads a file with a Bearer header built from authToken, saves it in the app cache
		/// directory and returns its full path in Data on 200. A 401 refreshes the JWT and retries.
		/// Other statuses, and exceptions inside the inner try such as a missing
		/// Content-Disposition header, give IsSuccessful false.
		/// </summary>
		public async Task<ResponseDto<string>> DownloadDataWithToken(IRestRequest restRequest, string authToken, bool throwException = true, bool longRequest = false, CancellationToken token = default)
		{
			if (!Connectivity.NetworkAccess.HasConnection()) return new ResponseDto<string> { IsSuccessful = false };
			SetupRestClientUrl();
			AddBaseHeaders(restRequest);
			TryAddTokenHeader(restRequest);

			for (var tryCount = 0; tryCount < 3; tryCount++)
			{
				try
				{
					if (!TryAddJWTHeader(restRequest))
					{
						await GetJWTAsync();
						continue;
					}

					// Set on the shared client, so this Bearer authenticator stays on every later
					// request from this instance.
					restClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(authToken, "Bearer");

					if (longRequest)
					{
						restRequest.Timeout = 150000;
					}

					_lastRequestUrl = restRequest.Resource;

					try
					{
						// With no stream writer RestSharp buffers the body into RawBytes, which
						// the save below reads.
						restRequest.ResponseWriter = null;

						var response = await restClient.ExecuteTaskAsync(restRequest);

						if (response.StatusCode == HttpStatusCode.OK)
						{
							byte[] data = response.RawBytes;
							var contentDisposition =
								new ContentDisposition(response.Headers.FirstOrDefault(x => x.Name == "Content-Disposition")?.Value.ToString());
							// Path.GetFileName keeps only the last segment of the decoded name:
							// "docs%2Freport.pdf" decodes to "docs/report.pdf" and becomes
							// "report.pdf".
							var filename = Path.GetFileName(HttpUtility.UrlDecode(contentDisposition.FileName, Encoding.UTF8));
							var cacheDirectory = Path.GetFullPath(FileSystem.CacheDirectory);
							var path = Path.GetFullPath(Path.Combine(cacheDirectory, filename ?? string.Empty));
							var cacheDirectoryPrefix = cacheDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
							// The file is written only when the name is non-empty and the full
							// path lies under the cache directory plus a separator. With cache
							// "/cache" the prefix is "/cache/", so "/cache/report.pdf" passes and
							// a path resolving elsewhere fails.
							if (string.IsNullOrEmpty(filename) || !path.StartsWith(cacheDirectoryPrefix, StringComparison.Ordinal))
							{
								return new ResponseDto<string>
								{
									IsSuccessful = false
								};
							}
							using (var file = new FileStream(path, FileMode.Create, FileAccess.Write))
							{
								var content = new MemoryStream(data);
								content.CopyTo(file);
							}

							return new ResponseDto<string>
							{
								IsSuccessful = true,
								Data = path
							};
						}
						else if (response.StatusCode == HttpStatusCode.Unauthorized)
						{
							await GetJWTAsync();
							continue;
						}
						return new ResponseDto<string>
						{
							IsSuccessful = false
						};
					}
					catch (Exception)
					{
						return new ResponseDto<string>
						{
							IsSuccessful = false
						};
					}
				}
				catch (Exception exception)
				{
					Trace.WriteLine(exception);
					throw;
				}
			}

			return new ResponseDto<string>
			{
				IsSuccessful = false
			};
		}

		/// <summary>
		/// Preferences persists the token, so every service instance shares it, and it stays until
		/// ClearToken runs, which ExecuteAsync does on error 105.
		/// </summary>
		public void CacheToken(string token)
        {
	        Preferences.Set("TokenCacheKey", token);
        }
        
        public void ClearToken()
        {
	        Preferences.Remove("TokenCacheKey");
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// The user agent is set only once per client, while the headers are added to the request
        /// on every call; X-APPLICATION-TYPE is empty until an application type is stored.
        /// </summary>
        private void AddBaseHeaders(IRestRequest restRequest)
        {
	        if (restClient.UserAgent == null)
	        {
		        restClient.UserAgent = AppSettings.UserAgent;
	        }
        	restRequest
                .AddHeader("Content-Type", "text/json; charset=utf-8")
                .AddHeader("X-Device-Id", AppSettings.UniqueDeviceId)
                .AddHeader("X-APPLICATION-ID", "YOUR_APPLICATION_ID")
                .AddHeader("X-APPLICATION-NAME", "AGENTPN")
                .AddHeader("X-APPLICATION-TYPE", Preferences.Get("ApplicationTypeKey", string.Empty))
                .AddHeader("X-APP-VER", AppInfo.VersionString);
        }

        private void TryAddTokenHeader(IRestRequest restRequest)
        {
	        var token = Preferences.Get("TokenCacheKey", string.Empty);

	        if (string.IsNullOrWhiteSpace(token))
	        {
		        return;
	        }

	        restRequest
		        .AddHeader("X-TOKEN", token);
        }

        /// <summary>
        /// False when no JWT is cached, which callers take as the cue to fetch one. A parameter
        /// whose name contains X-Application-J is updated in place, so retries do not stack
        /// duplicate headers.
        /// </summary>
        private bool TryAddJWTHeader(IRestRequest restRequest)
        {
	        var token = Preferences.Get("JWTCacheKey", string.Empty);

	        if (string.IsNullOrWhiteSpace(token))
	        {
		        return false;
	        }

	        var jwtParameter = restRequest.Parameters.FirstOrDefault(p => p.Name.Contains("X-Application-J"));

	        if (jwtParameter == null)
	        {
		        restRequest.AddHeader("X-Application-J", token);
	        }
	        else
	        {
		        jwtParameter.Value = token;
	        }

	        return true;
        }

        /// <summary>
        /// Uses the generic ExecuteAsync with throwException true, so an error body on receiveJ
        /// propagates to the caller. Only a successful reply without an error replaces the cached
        /// JWT; otherwise the cache is untouched and the caller's next pass tries again.
        /// </summary>
        private async Task GetJWTAsync()
        {
	        var request = RestRequestBuilder.Create()
	              .SetRequestData("receiveJ", Method.POST)
	              .Apply();

			var response = await this.ExecuteAsync<BaseResponseDto<string>>(request, true, false, default, false);

	        if (response.IsSuccessful && response.Data.IsNotNull() && response.Data.Error.IsNull())
	        {
		        Preferences.Set("JWTCacheKey", response.Data.Result);
			}
        }
        
        /// <summary>
        /// The ServerUrl app setting, when set, replaces the production address.
        /// </summary>
        private void SetupRestClientUrl()
        {
	        // Read on every call, so a changed setting applies to the next request.
	        var serverUrl = ConfigurationManager.AppSettings["ServerUrl"];
	        restClient.BaseUrl = new Uri(string.IsNullOrWhiteSpace(serverUrl) ? "https://api01.estate-api.example/" : serverUrl);
        }

        /// <summary>
        /// Parses the body first as the error envelope, then as TSuccessResponce. A
        /// JsonSerializationException keeps what parsed before it and leaves the rest default. Any
        /// other failure, such as content that is not JSON, sets error code 500 with a fixed
        /// server-error message, which ExecuteAsync throws when throwException is true.
        /// </summary>
        private (TSuccessResponce Data, ErrorResponseDto ErrorResponce) TryDeserializeObject<TSuccessResponce>(string content)
        {
	        TSuccessResponce loginResponse = default;
	        ErrorResponseDto errorResponse = null;

            try
			{
				errorResponse = JsonConvert.DeserializeObject<ErrorResponseDto>(content);
				loginResponse = JsonConvert.DeserializeObject<TSuccessResponce>(content);
			}
			catch (JsonSerializationException ex)
			{
				Console.WriteLine(ex.Message);
			}
			catch (Exception ex)
			{
				new Exception($"{content}", ex).Source = $"BaseRestService.TryDeserializeObject";
				Console.WriteLine(ex.Message);
				errorResponse = new ErrorResponseDto
				{
					Error = new ErrorDto
					{
						ErrorCode = 500,
						ErrorMessage = "Ошибка на сервере данных"
					}
				};
			}

			return (loginResponse, errorResponse);
        }
		
        #endregion

        #region -- Protected methods --

        /// <summary>
        /// Posts request as the JSON body to methodApi through the generic ExecuteAsync with
        /// throwException true, passing token so the wait can be cancelled.
        /// </summary>
        protected async Task<ResponseDto<T>> GetData<T>(
			object request,
			string methodApi,
			CancellationToken token = default)
		{
			var restRequest = RestRequestBuilder.Create()
				.SetRequestData(methodApi, Method.POST)
				.AddJsonBody(request)
				.Apply();

			var result = await this.ExecuteAsync<T>(restRequest, true, false, token);

			return result;
		}
		#endregion
	}
}
