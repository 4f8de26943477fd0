/*
 * Builds RestSharp requests fluently around one JSON-format request. Create starts it and
 * SetRequestData sets the prefixed resource and method. Body and header calls then add parameters,
 * and Apply hands the request over.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Extensions;
using DorraVex.Core.Helpers;

namespace DorraVex.Core.Data.Services.Rest.Abstract

{
	public class RestRequestBuilder
	{
		#region -- Fields --
		
		private IRestRequest restRequest;

		#endregion
		
		#region -- Public methods --
		
		public static RestRequestBuilder Create()
		{
			return new RestRequestBuilder
			{
				restRequest = new RestRequest
				{
					RequestFormat = DataFormat.Json
				}
			};
		}

		public RestRequestBuilder AddBody(object value)
		{
			restRequest.AddBody(value);
			return this;
		}
		
		/// <summary>
		/// A null value adds no body; otherwise Newtonsoft serializes it and it is sent as a body
		/// parameter whose name gives the content type.
		/// </summary>
		public RestRequestBuilder AddJsonBody(object value)
		{
			if (value != null)
			{
				var json = JsonConvert.SerializeObject(value);
				restRequest.AddParameter("application/json", json, ParameterType.RequestBody);
			}
			return this;
		}

		public RestRequestBuilder AddBody(string name, object value)
		{
			restRequest.AddParameter(name, value, ParameterType.RequestBody);
			return this;
		}

		public RestRequestBuilder AddHeader(string name, string value)
		{
			restRequest.AddHeader(name, value);
			return this;
		}

		/// <summary>
		/// Clears all parameters, so it must come before AddJsonBody or AddHeader or their values
		/// are lost. Example: "getBuildingList" becomes "api/getBuildingList", or
		/// "api-test/getBuildingList" when the test server is enabled.
		/// </summary>
		public RestRequestBuilder SetRequestData(string resource, Method method)
		{
			restRequest.Parameters.Clear();

			var prefix = AppSettings.IsTestServerEnabled ? "api-test/" : "api/";
			
			resource = prefix + resource;

			restRequest.Resource = resource;
			restRequest.Method = method;
			return this;
		}

		public RestRequestBuilder AddStreamWriter(Action<Stream> streamWriter)
		{
			restRequest.ResponseWriter = streamWriter;
			return this;
		}

		public IRestRequest Apply()
		{
			return restRequest;
		}
		#endregion
	}
}
