/*
 * Drives a contact form that opens the device's mail app with a prefilled message. Subclasses
 * supply the localized texts and a category list, and OnEnable calls Initialize, which writes
 * those texts into the UI and rebuilds the dropdown. OpenMailer first checks the typed address and
 * rewrites it to a Gmail address. It then builds a subject from the product name and chosen
 * category, and a body from the category template plus app and device details. It URL-escapes both
 * and opens a mailto link to the address stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JALNEDOR
{
    /// <summary>
    /// お問い合わせ機能
    /// </summary>
    public abstract class ContactManagerBase : MonoBehaviour
    {
        [SerializeField]
        protected Dropdown _dropdown = default;
        [SerializeField]
        protected InputField _gmailInputField = default;
        [SerializeField]
        protected Text _titleText = default;
        [SerializeField]
        protected Text _descriptionText = default;
        [SerializeField]
        protected Text _exampleMailAddressText = default;
        [SerializeField]
        protected Text _errorText = default;

        [SerializeField]
        protected string _mailAddressDfault = "support@mail.example";

        protected int _nowSelectToggleIndex = 0;
        protected int _dropDownIndex = 0;

        /// <summary>
        /// Built from the runtime type's name, so each subclass keeps its own stored address, e.g.
        /// "ContactManager.MailAddressKey".
        /// </summary>
        protected virtual string MailAddressKey
        {
            get
            {
                return this.GetType().Name + ".MailAddressKey";
            }
        }

        /// <summary>
        /// Returns _mailAddressDfault while nothing is stored under the key.
        /// </summary>
        public virtual string MailAddress
        {
            get
            {
                return PlayerPrefs.GetString(this.MailAddressKey, _mailAddressDfault);
            }
            set
            {
                PlayerPrefs.SetString(this.MailAddressKey, value);
            }
        }

        protected abstract string TitleText{get;}
        protected abstract string DescriptionText{get;}
        protected abstract string ErrorText{get;}
        protected abstract string ExampleMailAddress{get;}
        protected abstract string GenerateId{get;}
        protected abstract string PublicId{get;}
        protected abstract string Caution{get;}

        protected abstract KeyValuePair<string, string>[] Category{get;}
        
        public virtual void Initialize()
        {
            if( _titleText != null )
            {
                _titleText.text = this.TitleText;
            }

            if( _descriptionText != null )
            {
                _descriptionText.text = this.DescriptionText;
            }
            if(_exampleMailAddressText != null)
            {
                _exampleMailAddressText.text = this.ExampleMailAddress;
            }
            if( _errorText != null )
            {
                _errorText.text = this.ErrorText;
                _errorText.gameObject.SetActive(false);
            }

            SetDropDown( this.Category );
        }

        /// <summary>
        /// Runs every time the object is enabled, so reopening the form refreshes the texts in the
        /// current language and hides the error label again.
        /// </summary>
        protected virtual void OnEnable()
        {
            Initialize();
        }
        protected virtual void ErrorGmail()
        {
            // Returns while the error is already visible, so repeated taps start no extra hide
            // timers; the label hides 2 seconds after the tap that showed it.
            if( _errorText == null || _errorText.gameObject.activeSelf == true )
            {
                return;
            }

            _errorText.gameObject.SetActive(true);
            DelayProcess( 2f,
            () => {
                _errorText.gameObject.SetActive(false);
            });
        }

        protected virtual void DelayProcess( float seconds, Action action)
        {
            StartCoroutine (this.DelayProcessThread(seconds, action));
        }

        protected virtual IEnumerator DelayProcessThread (float seconds, Action action)
        {
            // A null action ends the coroutine at once, without waiting.
            if(action == null)
            {
                yield break;
            }

            yield return new WaitForSeconds (seconds);

            action.Invoke();
        }

        public virtual void OpenMailer()
        {
            // Rejects a missing field or example label, an empty entry, or text still equal to the
            // example address.
            if( _gmailInputField == null
                || _exampleMailAddressText == null
                || _gmailInputField.text == _exampleMailAddressText.text
                || String.IsNullOrEmpty(_gmailInputField.text) )
            {
                this.ErrorGmail();
                return;
            }
            var index = _gmailInputField.text.IndexOf("@");
            
            if (index > 0 )
            {
                _gmailInputField.text = _gmailInputField.text.Substring(0, index);
                _gmailInputField.text += "@gmail.com";                
            }
            else if ( index == 0 )
            {
                this.ErrorGmail();
                return;
            }
            else
            {
                _gmailInputField.text += "@gmail.com";                
            }

            var subject = Application.productName;
            if( _dropdown != null )
            {
                // E.g. the product name followed by " 【Bug report】" when that category is
                // selected.
                subject = subject + " 【" + _dropdown.captionText.text + "】";
            }

            var device_name = SystemInfo.deviceModel;

            string inputContent = string.Empty;
            // Matches by caption text, so captions must be unique; with no match or no dropdown the
            // body template stays empty.
            for (int i = 0, length = this.Category.Length; i < length; i++)
            {
                if (_dropdown != null && this.Category[i].Key == _dropdown.captionText.text )
                {
                    inputContent = this.Category[i].Value;
                    break;
                }
            }
            var body = inputContent;
            // Body layout: the template, a blank line, the Caution separator, a blank line, then
            // one labeled line each for Gmail, user ID, app version, OS, device model and system
            // language.
            body = body + System.Environment.NewLine + System.Environment.NewLine + this.Caution + System.Environment.NewLine + System.Environment.NewLine;

            if( _gmailInputField != null )
            {
                body = body + "Gmail    : " + _gmailInputField.text + System.Environment.NewLine;
            }
            body = body + "UserID   : " + MainManager.GenerateId + System.Environment.NewLine;
            body = body + "Ver      : " + Application.version + System.Environment.NewLine;
            body = body + "OS       : " + SystemInfo.operatingSystem + System.Environment.NewLine;
            body = body + "Device   : " + device_name + System.Environment.NewLine;
            body = body + "Language : " + Application.systemLanguage.ToString() + System.Environment.NewLine;

            // Escaped so that spaces, newlines, '&' and '?' in the text cannot break the mailto
            // query; a space becomes %20 and "\n" becomes %0A.
            body = System.Uri.EscapeDataString(body);
            subject = System.Uri.EscapeDataString(subject);

            // With no stored address and an empty default, nothing opens, although the input field
            // has already been rewritten.
            if( String.IsNullOrEmpty(this.MailAddress) == true )
            {
                return;
            }
            Application.OpenURL("mailto:" + this.MailAddress + "?subject=" + (String.IsNullOrEmpty(subject) ? String.Empty : subject) + "&body=" + (String.IsNullOrEmpty(body) ? String.Empty : body));
        }

        public virtual void OnValueChangedDropDown(int result)
        {
        }

        public virtual void OnValueChangedInputField( string result )
        {
        }

        public void OnValueChengeToggle(int index)
        {
            _nowSelectToggleIndex = index;
        }

        public virtual void SetDropDown()
        {
            this.SetDropDown( this.Category );
        }

        /// <summary>
        /// Replaces all options with the category keys, then restores the saved index, which must
        /// be below category.Length for the caption lookup. The caption is set directly so it shows
        /// the new language even when the index, and so the dropdown value, did not change.
        /// </summary>
        protected virtual void SetDropDown( params KeyValuePair<string, string>[] category )
        {
            if (_dropdown == null)
            {
                return;
            }

            _dropdown.options.Clear();

            //ここはCategory
            for (int i = 0; i < category.Length; i++)
            {
                _dropdown.options.Add(new Dropdown.OptionData(category[i].Key));
            }
            _dropdown.value = _dropDownIndex;
            _dropdown.captionText.text = category[_dropdown.value].Key;
        }

        /// <summary>
        /// Stores the current selection so the next SetDropDown, such as the one from OnEnable,
        /// restores it instead of the first option.
        /// </summary>
        public virtual void ChangeDropDown()
        {
            if (_dropdown == null)
            {
                return;
            }

            _dropDownIndex = _dropdown.value;

        }
    }
}
