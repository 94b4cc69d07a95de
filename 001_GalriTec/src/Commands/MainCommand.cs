using System.Windows.Input;

namespace GalriTec.Commands
{
    public class MainCommand
    {
        //切换语言
        private static RoutedUICommand chooseLanguage = new RoutedUICommand("ChooseLanguage", "ChooseLanguage", typeof(MainCommand));
        /// <summary>
        /// One static instance, so every binding refers to the same command.
        /// </summary>
        public static RoutedUICommand ChooseLanguage { get { return chooseLanguage; } }
    
    
    }
}
