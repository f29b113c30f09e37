/*
 * Shows a fixed notice that the VAT check result has to be requested manually, built on the shared
 * notification base form; the designer part stacks four labels top to bottom and this part
 * replaces their placeholder texts.
 */
namespace TelnoVik.LIT.ReportsSender.FeatureNotificationForms
{
    public partial class Nds2015NotificationForm : FeatureNotificationBaseForm
    {
        public Nds2015NotificationForm()
        {
            // Must run before SetText, because the labels are created here and their designer
            // placeholder texts would otherwise remain.
            InitializeComponent();
            SetText();
            ShowCancelButton = false;
            // With the control box off, the title bar has no close button.
            ControlBox = false;
        }

        private void SetText()
        {
            Text = "Отправка отчетов на проверку";
            labelCaption.Text = "Результат проверки НДС нужно будет запросить вручную";
            labelText1.Text = "Вектор-Экстерн Лайт не сможет получить результат проверки автоматически. Пожалуйста, нажмите на кнопку «Отправить и получить» через некоторое время. Если результат не загрузится, значит Экстерн еще не закончил проверку.";
            labelSubCaption.Text = "Что случилось";
            labelText2.Text = @"С 2015 года вместе с НДС налогоплательщики отправляют в ИФНС файлы-приложения со сведениями из книг покупок, книг продаж и журналов учета счетов-фактур. Если это большие файлы, то Экстерн проверяет их долго. К сожалению, Вектор-Экстерн Лайт не может рассчитать время до завершения проверки и автоматически получить результат. Извините за неудобства.";
        }
    }
}
