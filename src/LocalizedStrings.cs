/*
 * Gives XAML bindings access to one shared AppResource object through an instance property, so
 * localized strings can be looked up by name.
 */
namespace HandPaint
{
    /// <summary>
    /// 文字列構成全体の文字列を提供します。
    /// App.xaml で作成する静的なリソースとしてこのクラスを使用してください。
    /// </summary>
    public class LocalizedStrings
    {
        public LocalizedStrings()
        {
        }

        /// <summary>
        /// Static, so every LocalizedStrings instance returns this same object.
        /// </summary>
        private static AppResource _localizedresources = new AppResource();

        /// <summary>
        /// 構成全体で文字列を提供するアプリケーション リソースを利用できるようにします。
        /// 構成全体での文字列を取得するために使用します。
        /// </summary>
        public AppResource Localizedresources
        {
            get { return _localizedresources; }
        }
    }
}
