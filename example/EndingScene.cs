// The Ending1 and Ending2 scenes: only what Ending, NewBehaviourScript and MyMainSound look up or bind.
using UnityEngine;

public static class EndingScene
{
	public static void Register()
	{
		Engine.RegisterScene("Ending1", () => Build("おめでとう！全ての地域をクリアしました。"));
		Engine.RegisterScene("Ending2", () => Build("おめでとう！全ての難易度で全ての地域をクリアしました。"));
	}

	static void Build(string message)
	{
		MyMainSound sound = Make.Sound();
		GameObject ui = Make.UIRoot();
		Ending ending = Make.Obj("Ending", ui).AddComponent<Ending>();
		ending.sound = sound;
		ending.label1 = Make.Label("Label1", ui, message).gameObject;
		ending.label2 = Make.Hidden(Make.Label("Label2", ui, "遊んでくれてありがとう！").gameObject);
		Make.Obj("BackBtn", ui).AddComponent<NewBehaviourScript>();
	}
}
