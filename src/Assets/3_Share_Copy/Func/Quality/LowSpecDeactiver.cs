using UnityEngine;

/// <summary>
/// 만능의 로우스팩용 비활성화 컴포넌트
/// 로우스팩이 아닐 때만 활성화 되도록 만드는 스크립트입니다.
/// </summary>
public class LowSpecDeactiver : MonoBehaviour
{
    /// <summary>
    /// Subscribes before deactivating, so the object can turn back on when low spec is switched
    /// off. OnDestroy removes the handler.
    /// </summary>
    void Awake()
    {
        Singleton<SettingManager>.Instance.eventChangeLowSpec += OnChangeLowSpec;

        gameObject.SetActive(!Singleton<SettingManager>.Instance.IsLowSpec);
    }

    void OnDestroy()
    {
        Singleton<SettingManager>.Instance.eventChangeLowSpec -= OnChangeLowSpec;
    }

    void OnChangeLowSpec()
    {
        gameObject.SetActive(!Singleton<SettingManager>.Instance.IsLowSpec);
    }
}
