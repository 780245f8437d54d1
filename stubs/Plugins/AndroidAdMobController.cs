// Stand-in of the Android AdMob plug-in for running the game here: there is no ad network; it prints what an ad would do.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum GoogleGenger { Male }

public enum AndroidMonth { MARCH }

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner {
}

/// <summary>
/// A loaded interstitial is reported on a later frame, never inside the call, as a real ad network
/// does.
/// </summary>
public class AndroidAdMobController : MonoBehaviour {
	private static AndroidAdMobController m_instance;

	private Dictionary<string, List<Action>> m_listeners = new Dictionary<string, List<Action>>();

	public static AndroidAdMobController instance {
		get {
			if(m_instance == null){
				m_instance = new GameObject("AndroidAdMobController").AddComponent<AndroidAdMobController>();
			}
			return m_instance;
		}
	}

	public void Init(string a_bannersUnitId){
	}

	public void SetInterstisialsUnitID(string a_unitId){
	}

	public void SetGender(GoogleGenger a_gender){
	}

	public void AddKeyword(string a_keyword){
	}

	public void SetBirthday(int a_year, AndroidMonth a_month, int a_day){
	}

	public void TagForChildDirectedTreatment(bool a_childDirected){
	}

	public void AddTestDevice(string a_deviceId){
	}

	public void addEventListener(string a_event, Action a_listener){
		if(!m_listeners.ContainsKey(a_event)){
			m_listeners[a_event] = new List<Action>();
		}
		m_listeners[a_event].Add(a_listener);
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor a_anchor, GADBannerSize a_size){
		Debug.Log("ad: banner " + a_size + " at " + a_anchor);
		return new GoogleMobileAdBanner();
	}

	public void LoadInterstitialAd(){
		StartCoroutine("LoadInterstitial");
	}

	public void ShowInterstitialAd(){
		Debug.Log("ad: interstitial shown");
		Dispatch("on_interstitial_ad_opened");
	}

	IEnumerator LoadInterstitial(){
		yield return null;
		Dispatch("on_interstitial_ad_loaded");
	}

	private void Dispatch(string a_event){
		if(m_listeners.ContainsKey(a_event)){
			foreach(Action listener in m_listeners[a_event].ToArray()){
				listener();
			}
		}
	}
}
