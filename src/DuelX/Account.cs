/*
 * A game state that shows the account login screen and waits for the account system's result.
 * Enter hides the main GUI, shows the other-account login view and registers AccountSystemResult
 * as the result callback. A successful result clears that callback and switches to the Main state.
 * A failure keeps this screen up and shows either the other-account login or the saved account
 * list.
 */
using DuelX;
using UnityEngine;

namespace DuelX
{
    public class Account : StateBase
    {
        public AccountLoginView _accountLoginView;

        public GameObject _stateMainGUI;
        public UILabel _version;

        public override void Enter()
        {
            SoundManager.instance.PlayBGMAndEffect(GameState.Account);
            _stateMainGUI.SetActive(false);

            this.gameObject.SetActive(true);
            _accountLoginView.ShowOtherAccountLogin();
            // Stays registered across failed attempts and is only cleared when a login succeeds.
            AppStartAccountSystem.instance.accountReslut = AccountSystemResult;
        }

        public void AccountSystemResult(bool state)
        {
            if (state)
            {
                AppStartAccountSystem.instance.accountReslut = null;
                SwitchState(GameState.Main);
            }
            else
            {
                this.gameObject.SetActive(true);

                // With no stored profiles there is no list to pick from, so the other-account
                // login view is shown instead.
                if (Brasavel.Profile.GetProfileCount() == 0)
                {
                    _accountLoginView.ShowOtherAccountLogin();
                }
                else
                {
                    _accountLoginView.ShowAccountList();
                }
            }
        }

        public override void Exit()
        {
            TitleIntro.instance.EndIntro();
            this.gameObject.SetActive(false);
        }

        public override void Pause()
        {
            this.gameObject.SetActive(false);
        }

        public override void Resume()
        {
            this.gameObject.SetActive(true);
        }
    }
}
