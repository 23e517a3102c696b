/// <summary>
/// サーバーとのやり取りで使うアクセストークンを持つもの (GameMaster)
/// </summary>
public interface IAccessTokenContainer
{
    string AccessToken { get; set; }
}
