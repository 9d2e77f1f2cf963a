/*
 * Handles clicks on poll controls by comparing the clicked GameObject's name with constant names
 * and acting through static Pelvenor calls. Multiple-choice options and the image confirm button
 * read an answer from a named UILabel. Submit reads the open-ended label and rejects empty input.
 * Image thumbnails change the selected image. The reward and close buttons either advance to the
 * next poll or destroy the poll UI. Any answer collected is sent, and then the next action is
 * performed.
 */
using UnityEngine;



using System;

using System.Text.RegularExpressions;

/// <summary>
/// Click handler for every poll control. It dispatches on this GameObject's name, so each control's
/// name must match a PelvenorConstants value exactly.
/// </summary>
public class PollSelectScript : MonoBehaviour
{

    public void OnClick()
    {
        // Marks the open-ended submit path, so the popup-style URL call further down is skipped
        // for typed answers.
        bool isSubmit = false;

        //create a regex object

        Regex r = new Regex(PelvenorConstants.POLL_IMAGEPOLL_TEXTURE + "[1-4]");

        if (!name.Equals(PelvenorConstants.POLL_CLOSE_BUTTON))
        {

            // Stays null for branches that only change the UI (reward, main texture, thumbnail),
            // which skips the send block at the end.
            string selectedAnswer = null;

            if (name.Equals(PelvenorConstants.POLL_MC_OPTION_PREFIX + "1"))
            {

                // The label named with the label prefix and the same digit must be active in the
                // scene for GameObject.Find to locate it.
                UILabel label = GameObject.Find(PelvenorConstants.POLL_MC_LABEL_PREFIX + "1").GetComponent<UILabel>();

                selectedAnswer = label.text;

            }
            else if (name.Equals(PelvenorConstants.POLL_MC_OPTION_PREFIX + "2"))
            {

                UILabel label = GameObject.Find(PelvenorConstants.POLL_MC_LABEL_PREFIX + "2").GetComponent<UILabel>();

                selectedAnswer = label.text;

            }

            else if (name.Equals(PelvenorConstants.POLL_MC_OPTION_PREFIX + "3"))
            {

                UILabel label = GameObject.Find(PelvenorConstants.POLL_MC_LABEL_PREFIX + "3").GetComponent<UILabel>();

                selectedAnswer = label.text;

            }

            else if (name.Equals(PelvenorConstants.POLL_MC_OPTION_PREFIX + "4"))
            {

                UILabel label = GameObject.Find(PelvenorConstants.POLL_MC_LABEL_PREFIX + "4").GetComponent<UILabel>();

                selectedAnswer = label.text;

            }

            else if (name.Equals(PelvenorConstants.POLL_SUBMIT_BUTTON))
            {

                isSubmit = true;

                UILabel openEnd = GameObject.Find(PelvenorConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>();

                selectedAnswer = openEnd.text;

                // The placeholder message counts as empty, so clicking submit again without typing
                // keeps the prompt and returns before anything is sent.
                if (selectedAnswer.Equals(string.Empty) || selectedAnswer.Equals(PelvenorConstants.POLL_EMPTY_MESSAGE))
                {

                    openEnd.text = PelvenorConstants.POLL_EMPTY_MESSAGE;

                    return;

                }

                else
                {

                    // Clears the field only after the typed text has been captured in
                    // selectedAnswer.
                    openEnd.text = string.Empty;

                }

            }

            else if (name.Equals(PelvenorConstants.POLL_COLLECT_REWARD_BUTTON))
            {
                // Moves on to the next poll unless this is the thank-you screen or no polls
                // remain. Otherwise it dismisses, with the same before and after callback order as
                // the close button.
                if (!Pelvenor.isThankYouScreen && Pelvenor.isMorePollsToShow())
                {
                    Pelvenor.ShowNextPoll();
                }
                else {
                    Pelvenor.PollWillDismiss();

                    Destroy(Pelvenor.pelvenorUI);

                    Pelvenor.PollDismiss();
                }

            }

            else if (name.Equals(PelvenorConstants.POLL_IMAGEPOLL_MAIN_TEXTURE))
            {

                GameObject imagepollconfirmbutton = GameObject.Find(PelvenorConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON);

                // Scaling the confirm button to one shows it. The answer is taken only when that
                // button is clicked.
                imagepollconfirmbutton.transform.localScale = Vector3.one;
            }

            else if (name.Equals(PelvenorConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON))

            {

                selectedAnswer = GameObject.Find(PelvenorConstants.POLL_IMAGEPOLL_MAIN_TEXTURE).GetComponent<UILabel>().text;

            }

            //check to see if the object is divided by image ui sprite texture

            else if (r.IsMatch(name))

            {

                // The regex is unanchored, so any name containing the texture constant followed by
                // a digit from 1 to 4 reaches here. This object's own label text becomes the
                // selected image, and no answer is sent.
                string text = gameObject.GetComponent<UILabel>().text;

                Pelvenor.changeSelectedImagePoll(text);

            }

            if (selectedAnswer != null)
            {

                Pelvenor.SendPollResponse(selectedAnswer);

                // The answer text is passed to OpenExternelURL only in popup thank-you style, and
                // only for non-submit answers.
                if (Pelvenor.getRewardThankyouMessageStyle() == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup && !isSubmit)
                {

                    Pelvenor.OpenExternelURL(selectedAnswer);

                }

                Pelvenor.performNextAcion(gameObject);

            }

        }

        else if (name.Equals(PelvenorConstants.POLL_CLOSE_BUTTON))
        {

            // PollSkipped fires only when closing from a question screen, not from the thank-you
            // or reward screen.
            if(Pelvenor.isMorePollsToShow()){
				//show next poll instead
				if (!Pelvenor.isThankYouScreen && !Pelvenor.isRewardScreen) Pelvenor.PollSkipped();
				Pelvenor.ShowNextPoll();
			}
			else {

				//Close button clicked, destroy UI

				if (!Pelvenor.isThankYouScreen && !Pelvenor.isRewardScreen) Pelvenor.PollSkipped();
				
				Pelvenor.PollWillDismiss();
				
				// PollWillDismiss runs before the UI is destroyed, and PollDismiss after. Clearing
				// pelvenorUI last stops later code from touching the destroyed object.
				Destroy(Pelvenor.pelvenorUI);
				
				Pelvenor.PollDismiss();
				
				Pelvenor.pelvenorUI = null;
			}

        }

    }

}
