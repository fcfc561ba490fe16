/*
 * Builds a leaderboard panel. On start it places a loading indicator under the canvas, initializes
 * the Facebook SDK if needed and logs the user in. It then reads the player's stored score, posts
 * the current game time when it beats that score or when none exists, and fills rows with the
 * returned scores. Failures while logging in, reading or posting the score, or loading the list
 * log the error and destroy both the indicator and this panel.
 */
using UnityEngine;
using Facebook;
using UnityEngine.UI;


public class FacebookLeaderBoard : MonoBehaviour {

	public GameObject loadingPrefab;
	public static string userName;

	void Start(){

		// The field is replaced by the spawned instance, so the later Destroy calls remove that
		// instance.
		loadingPrefab = Instantiate(loadingPrefab);
		loadingPrefab.transform.parent = GameObject.Find("Canvas").transform;
		loadingPrefab.transform.localPosition = Vector3.zero;
		loadingPrefab.transform.localScale = Vector3.one;

		if(!FB.IsInitialized)
		{
			FB.Init(()=>{
				loginGetPermiss();},null);
		
		}
		else
		{
			loginGetPermiss();
		}
	}

	void loginGetPermiss()
	{
		if(!FB.IsLoggedIn)
		{
			FacebookManager.Instance.Login("publish_actions, user_friends",()=>{
					
				// The login callback can run without a logged-in user; the panel then closes
				// without posting.
				if(FB.IsLoggedIn)
				{
					postScore();
				}else{
					
					Destroy(loadingPrefab.gameObject);
					Destroy(this.gameObject);
				}

			}, (error) => 
				{
					catchError(error);
					Destroy(loadingPrefab.gameObject);
					Destroy(this.gameObject);
				});
 			
		}
		else
		{
			postScore();
		}
	}

	void postScore()
	{
		FacebookManager.Instance.getPlayerScore((value) => 
			{
			Debug.Log ("player score count "+value.Count);
				if(value.Count >0 )
				{
					// The name comes from the stored score when there is one; otherwise it comes
					// from a separate asynchronous profile request, whose errors are only logged.
					userName=value[0].Name;
				}else{
					FacebookManager.Instance.RequestPlayerInfo((playerProf)=>
						{
							userName = playerProf.FirstName+" "+playerProf.LastName;
						Debug.Log ("player name "+playerProf.FirstName+" "+playerProf.LastName);
						},
						(value2)=>catchError(value2));
				}
				// The short-circuit keeps value[0] from being read when the list is empty.
				// Example: a stored 90 and a game time of 120 posts 120, while a stored 150 skips
				// straight to loading.
				if(value.Count<=0 || (int)EncountersGame.gameTime>value[0].Score)
				{
				FacebookManager.Instance.PostScore((int)EncountersGame.gameTime,()=>loadScores(),
					(postScoreError)=>
					{
						Debug.Log ("error to post score");
						catchError(postScoreError);
						Destroy(loadingPrefab.gameObject);
						Destroy(this.gameObject);
					});
				
				
				}
				else
				{
					//get the scores here
					loadScores();
				}
			}, (value)=>
			{
				catchError(value);
				Destroy(loadingPrefab.gameObject);
				Destroy(this.gameObject);
			});
	}

	void loadScores()
	{
		Debug.LogError("loading scores");

		// Rows are reached by a fixed child path, so every score index i needs a matching row
		// child under this container.
		GameObject cont = transform.GetChild(6).GetChild(0).GetChild(0).gameObject;
		FacebookManager.Instance.RequestScores((scores)=>
			{
				loadingPrefab.SetActive(false);

				for(int i=0; i<scores.Count;i++)
				{
					cont.transform.GetChild(i).gameObject.SetActive(true);

					// A copy is captured because the lambda would otherwise see the shared loop
					// variable after the loop has moved on.
					int index = i;
					FacebookManager.Instance.RequestPicture(scores[i].Id,128,128,true,
						(image)=>
						{
							cont.transform.GetChild(index).GetChild(0).GetComponent<Image>().sprite = Sprite.Create(image,new Rect(0,0,128,128), new Vector2(.5f,.5f)); 
						},
						(value)=>catchError(value));

					cont.transform.GetChild(i).GetChild(1).GetComponent<Text>().text=scores[i].Name;
					cont.transform.GetChild(i).GetChild(2).GetComponent<Button>().enabled = false;
					cont.transform.GetChild(i).GetChild(2).GetComponent<Image>().enabled = false;

					// The score is a count of seconds, so 125 is shown as 2m5s.
					int min = scores[i].Score/60;
					int seg = (scores[i].Score%60);
					cont.transform.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>().text = min+"m"+seg+"s";

				}
			},
			(value)=>
			{
				catchError(value);
				Destroy(loadingPrefab.gameObject);
				Destroy(this.gameObject);
			});
	}

	void catchError(string errorString)
	{
		Debug.LogWarning(errorString);
	}

	public void OnPostTimeline()
	{
		FacebookManager.Instance.PostToWall((int)EncountersGame.gameTime);
	}

	public void onBackButton()
	{
		Destroy(this.gameObject);
	}

}
