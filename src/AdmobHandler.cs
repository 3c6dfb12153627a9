using UnityEngine;

//Скрипт для загрузки и отображения рекламы Admob
public class AdmobHandler {
	//Переменная баннера
	private GoogleMobileAds.Api.BannerView bannerView;
	//Переменная запроса
	private GoogleMobileAds.Api.AdRequest request;
	//Переменная межстраницы
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	//ID баннерной рекламы
	private string banner_ID = "ca-app-pub-0000000000000000/0000000000";
	//ID межстраничной рекламы
	private string interstitial_ID =  "ca-app-pub-0000000000000000/1111111111";
	//Единственный экземпляр класса
	private static AdmobHandler _admob = null;
	//Метод, который создает баннер и запрашивает рекламу
	AdmobHandler(){
		// Any failure leaves the banner unset, and the game continues without ads.
		try{
		//Создание переменной класса баннер. Параметры: ID блока рекламы, размер баннера, расположение баннера
			bannerView = new GoogleMobileAds.Api.BannerView(banner_ID, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);
			//Создание переменной запроса, с помощью которого запрашивается реклама для отображения
			request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
			//Загрузка рекламы с помощью запроса
			bannerView.LoadAd(request);
			}catch(System.Exception){
			}
	}

	//Метод, для отображения баннера
	public void ShowBanner(){
		try{
			bannerView.Show();
		}catch(System.Exception){
		}
	}

	//Метод, для скрытия баннера
	public void HideBanner(){
		try{
			bannerView.Hide();
		}catch(System.Exception){
		}
	}
	//Запрос для загрузки межстраничной рекламы
	public void RequestInterstitial(){
		//Выбор блока рекламы
		try{
			// Each call replaces the previous interstitial, so an ad loaded but not yet shown is
			// dropped for a fresh load.
			interstitial = new GoogleMobileAds.Api.InterstitialAd(interstitial_ID);
			//Создание подходящего запроса
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
			//Загрузка рекламы с помощью запроса
			interstitial.LoadAd(request);
		}catch(System.Exception){
		}
	}
	public void ShowInterstitial(){
		//Проверка загрузилась ли реклама
		try{
			// Until RequestInterstitial has run, this field is null; the exception is caught and
			// nothing is shown.
			if(interstitial.IsLoaded()){
				//Отображение межстраничной рекламы
				interstitial.Show();
			}
		}catch(System.Exception){
		}
	}
	//Свойство для вызова экземпляра класса из другого скрипта
	public static AdmobHandler admob{
		get{
			// Created on first access only, so the banner request starts the first time any caller
			// reads this property.
			if(_admob == null){
				_admob = new AdmobHandler();
			}
			return _admob;
		}
	}
}
