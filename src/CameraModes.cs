/// <summary>
/// カメラの種類
/// </summary>
public enum CameraModes
{
    /// <summary>
    /// 通常
    /// </summary>
    Free = 0,
    /// <summary>
    /// バトル画面
    /// </summary>
    Battle = 1,
    /// <summary>
    /// 敵艦
    /// </summary>
    Enemy,
    /// <summary>
    /// バトル終了
    /// </summary>
    EndBattle,
    /// <summary>
    /// カットシーン
    /// </summary>
    CutScene,
}
