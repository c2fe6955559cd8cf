/*
 * Shows the role name in a popup where the player can edit it, and saves the edit through
 * GameRoleModule when Save is pressed. Start copies the current RoleName into both the label and
 * the input field. The Save button compares the field with RoleName, writes and saves only on a
 * difference, then closes. Each frame, Update moves the panel while the input is focused and shows
 * the gray confirm overlay while the field is empty.
 */
using System;
using ZenmeNia;
using Game.Role;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Other
{
    public class NamePopup : TallenorGenericPopupBase
    {
        [Inject]
        public GameRoleModule RoleModule { get; set; }

        [SerializeField] private Text m_Text;
        [SerializeField] private InputField m_InputField;
        [SerializeField] private Image conformButton_gray;

        /// <summary>
        /// Runs after injection, so RoleModule is available here; both widgets start with the
        /// stored name, so saving unchanged text writes nothing.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            m_Text.text = RoleModule.RoleName;
            m_InputField.text = RoleModule.RoleName;
        }

        protected override void OnButtonClickWithButtonId(TallenorUIButtonID buttonID)
        {
            switch (buttonID)
            {
                case TallenorUIButtonID.Popop_Name_Save:
                    var l_InputFieldName = m_InputField.text;
                    // The comparison is exact and case-sensitive: "Anna" against "anna" counts as
                    // a change and triggers SaveState.
                    if (l_InputFieldName != RoleModule.RoleName) // 如果名称修改了
                    {
                        RoleModule.RoleName = l_InputFieldName;
                        RoleModule.SaveState();
                    }

                    // Closes on every Save press, whether or not a change was written.
                    CloseBtnClick();
            
                    break;
                default:
                    // Any other button id goes to the base popup handling.
                    base.OnButtonClickWithButtonId(buttonID);
                    break;
            }
        }

        private void Update()
        {
            // 动态修改位置防止输入框被遮挡
            if (m_InputField.isFocused)
            {
                // Moves the panel 70 units up on local Y. It is set every frame while focused and
                // reset to zero on the first frame after focus is lost.
                m_ScaleParent.transform.localPosition = new Vector3(0, 70f, 0);
            }
            else
            {
                m_ScaleParent.transform.localPosition = Vector3.zero;
            }

            if (m_InputField.text.Length.Equals(0)) //判断游戏玩家输入的角色名是否为空
            {
                conformButton_gray.gameObject.SetActive(true);
            }
            else
            {
                conformButton_gray.gameObject.SetActive(false);
            }
        }
    }
}
