/*
 * One address string per social network for the product, all null until set and stored without any
 * format check; the product config holds it in Social.
 */
namespace ElviLor.Scaffold.Configuration.ScaffoldProduct;

/// <summary>The product's social network addresses.</summary>
public class ScaffoldSocialConfig
{
    public string Facebook { get; set; }
    public string LinkedIn { get; set; }
    public string Twitter { get; set; }
    public string YouTube { get; set; }
    public string GitHub { get; set; }
    public string Tumblr { get; set; }
    public string Instagram { get; set; }
    public string Skype { get; set; }
    public string WeChat { get; set; }
    public string Baidu { get; set; }
    public string Snapchat { get; set; }
    public string Pinterest { get; set; }
    public string Telegram { get; set; }
    public string Reddit { get; set; }
}
