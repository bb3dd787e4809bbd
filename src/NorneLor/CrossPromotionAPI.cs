/*
 * Plain data shapes for cross-promotion campaigns, where a campaign carries an id, a link, an icon
 * and a list of typed images, plus static settings. Config.Url is rebuilt on every read, so a
 * later change to appId or baseUrl shows up in the next request URL.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

namespace NorneLor
{
	public class ImageModel
	{
		public ImageType type {
			get;
			set;
		}

		public string url {
			get;
			set;
		}
	}

	public class CampaignResult
	{
		public long campaignId {
			get;
			set;
		}

		public string url {
			get;
			set;
		}

		public string icon {
			get;
			set;
		}

		public List<ImageModel> images {
			get;
			set;
		}
	}

	public class Config
	{
		public static string appId = "YOUR_APP_ID";
		public static string baseUrl = "http://ads.promotion.example/api/";
		public static string Url => baseUrl + "getads?appid=" + appId;
	}
}
