/*
 * Supplies the concrete texts for the contact form that ContactManagerBase builds: the dropdown
 * categories with their mail body templates, the title, note, error and example texts, and the
 * separator placed above the device details. Every property reads Language.NowLanguage on each
 * access. It picks Japanese text for Japanese and English for any other language, so the base
 * class shows a language change the next time it calls Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

/// <summary>
/// お問い合わせ
/// </summary>
public class ContactManager : ContactManagerBase
{
    /// <summary>
    /// Each pair's Key is the dropdown caption and its Value is the body template put into the mail
    /// when that caption is selected. Keys must stay distinct within one language, since OpenMailer
    /// matches by caption text. Both arrays keep the same order, so a saved dropdown index points
    /// at the same kind of inquiry after a language switch. A new array is built on every read.
    /// </summary>
    protected override KeyValuePair<string, string>[] Category
    {
        get{
            if( Language.NowLanguage == Language.LANGUAGE.Japanese )
            {
                return new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>( "バグ報告", "どのようなバグですか？\n・\n\nどのタイミングで発生しましたか？\n・\n\nその他ご自由に入力してください。\n・" ),
                    new KeyValuePair<string, string>( "課金未反映", "未反映の商品名・個数を入力してください。\n・" ),
                    new KeyValuePair<string, string>( "その他", "ご自由に入力してください。\n・" ),   
                };    
            }
            else
            {
                return new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>( "Bug report", "How is this bug?\n･\n\nWhen it happened?\n･\n\nPlease input anything you want to tell us.\n･" ),
                    new KeyValuePair<string, string>( "Item not received", "Please input the item and its qty which didn't receive.\n･" ),
                    new KeyValuePair<string, string>( "Other", "Please type anything you want to .\n・" ),   
                };
            }
        }   
    }

    /// <summary>
    /// Returns a fixed string; the mail body's UserID line takes its value from
    /// MainManager.GenerateId, not from this property.
    /// </summary>
    protected override string GenerateId
    {
        get
        {
            return "GenerateId";
        }
    }

    protected override string PublicId
    {
        get
        {
            return "PublicId";
        }
    }

    protected override string TitleText
    {
        get
        {
            if(Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "お問い合わせ";
            }
            else
            {
                return "Contact Us";
            }
        }
    }
    protected override string DescriptionText
    {
        get
        {
            if(Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "※未反映商品のお客様は\n購入した商品の再タップをお試しください。";
            }
            else
            {
                return "* Customers of unreflected products, please try re-tapping the items you bought.";
            }
        }
    }
    /// <summary>
    /// Shown by ErrorGmail when the address field is empty, still equals the example text, or
    /// begins with '@'.
    /// </summary>
    protected override string ErrorText
    {
        get
        {
            if(Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "Gmailアドレスを入力してください！";
            }
            else
            {
                return "Please enter the Gmail.";
            }
        }
    }
    protected override string ExampleMailAddress
    {
        get
        {
            if(Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "例:etc@gmail.com";
            }
            else
            {
                return "e.g.:etc@gmail.com";
            }
        }
    }
    /// <summary>
    /// Separates the user's own text from the Gmail, user, version and device lines that OpenMailer
    /// appends below it.
    /// </summary>
    protected override string Caution
    {
        get
        {
            if(Language.NowLanguage == Language.LANGUAGE.Japanese)
            {
                return "--------- 以下の内容はそのままで ---------";
            }
            else
            {
                return "--------- The followings are as it below ---------";
            }
        }
    }
}
