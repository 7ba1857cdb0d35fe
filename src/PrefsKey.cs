/// <summary>
/// Each value is a PlayerPrefs key. Changing a string orphans whatever was already saved under the
/// old one.
/// </summary>
public class PrefsKey {
    public const string PlayerID = "PlayerID";
    public const string PlayerData = "PlayerData"; //저장된 데이터
    public const string SettingEFX = "SettingEffect"; //효과음 소리
    public const string SettingBGM = "SettingBGM"; //배경음 소리
    public const string SettingControl = "SettingControl"; //조에스틱 설정 저장
    public const string SettingNotification = "SettingNotification"; //알림 받기(Push) 설정
    public const string SettingLocale = "SettingLocale"; //언어 설정
    public const string SettingTiltingsSensitive = "SettingTiltingsSensitive"; // 기울기 조작 모드일떄 민감도
    public const string CurrentSelectCarID = "CurrentSelectCarID"; //마지막으로 설정해놓은 차량 ID 
    public const string CurrentSelectCityID = "CurrentSelectCityID"; // 마지막으로 설정 해놓은 스테이지 ID
    /// <summary>
    /// Only these mode numbers are listed: 0 normal, 1 middle, 2 hard, 3 tutorial, 4 sale-only.
    /// </summary>
    public const string CurrentCityMode = "CurrentCityMode"; // 선택된 모드(0 = 일반, 1 = 미들, 2= 하드, 튜토리얼 = 3, 판매 전용은 4)
    public const string ShopBonusFinishTime = "ShopBonusFinishTime";
    public const string ShowStartItem = "ShowStartItem"; // 인게임에서 다시 보지 않기
    /// <summary>
    /// Stored as a time so the advertise event can be limited to once a day.
    /// </summary>
    public const string ViewAdvertiseTime = "ViewAdvertiseTime"; // 광고보기 이벤트 Time (하루 한번)
}
