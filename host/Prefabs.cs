using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs that Resources.Load asks for, built once and kept: the levels of each stage
/// ("Prefabs/Stages/S/Stage_S_L": L 1 to 20, as the endless mode draws 20 a stage; L 0 the title's
/// preview loop; "hidden" the hidden bonus level), the pets ("Prefabs/Dogs/CUTE_dog_NN") and their
/// previews, the stage backgrounds and the letterbox bar.
/// A level is axis-aligned boxes on the ground (y 0). The pet walks its waypoints at Speed units a
/// second: Leg units along z from the start, a turn, then along x and along z to the end trigger.
/// A hazard ("Damage") stands across the first leg HazardZ units from the start: a low log on odd
/// levels (a short or a long jump clears it), a tall rock on even levels (only a long jump does).
/// Coins and stars sit on the path in tall trigger boxes, so a jump does not miss them.
/// </summary>
public static class Prefabs
{
	public const int LevelsPerStage = 20;
	public const float Speed = 3f;
	public const float Leg = 8f;
	public const float HazardZ = 4f;
	public const float LowHazard = 0.1f;
	public const float TallHazard = 0.35f;

	static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
	static readonly Regex LevelPath = new Regex(@"^Prefabs/Stages/(\d+)/Stage_\1_(\d+|hidden)$");
	static readonly Regex PetPath = new Regex(@"^Prefabs/Dogs/CUTE_dog_(\d\d)$");

	public static UnityEngine.Object Load(string path, Type type)
	{
		GameObject prefab;
		if (!cache.TryGetValue(path, out prefab))
		{
			prefab = Build(path);
			cache[path] = prefab;
		}
		return prefab;
	}

	public static GameObject Pet(int index)
	{
		return (GameObject)Load(string.Format("Prefabs/Dogs/CUTE_dog_{0:00}", index + 1), typeof(GameObject));
	}

	public static GameObject Preview(int index)
	{
		return Cached("Preview_dog_" + (index + 1).ToString("00"), name =>
		{
			GameObject preview = Engine.Prefab(name);
			preview.AddComponent<Animation>().clip = Make.Clip("idle", 1f);
			return preview;
		});
	}

	static GameObject Cached(string key, Func<string, GameObject> build)
	{
		GameObject prefab;
		if (!cache.TryGetValue(key, out prefab))
		{
			prefab = build(key);
			cache[key] = prefab;
		}
		return prefab;
	}

	static GameObject Build(string path)
	{
		Match pet = PetPath.Match(path);
		if (pet.Success)
		{
			int index = int.Parse(pet.Groups[1].Value) - 1;
			return index >= 0 && index < Boot.AnimalNames.Length ? BuildPet(index) : null;
		}
		Match level = LevelPath.Match(path);
		int stage = level.Success ? int.Parse(level.Groups[1].Value) : 0;
		if (stage < 1 || stage > Boot.StageNames.Length)
		{
			return null;
		}
		if (level.Groups[2].Value == "hidden")
		{
			return Hidden(stage);
		}
		int number = int.Parse(level.Groups[2].Value);
		return number == 0 ? PreviewLoop(stage) : number <= LevelsPerStage ? Level(stage, number) : null;
	}

	/// <summary>A pet: PlayerInfo walking at Speed, JumpPhysics, a kinematic body and a box, tagged Player.</summary>
	static GameObject BuildPet(int index)
	{
		GameObject pet = Engine.Prefab(string.Format("CUTE_dog_{0:00}", index + 1));
		pet.tag = "Player";
		pet.AddComponent<Rigidbody>().isKinematic = true;
		BoxCollider box = pet.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.25f, 0f);
		box.size = new Vector3(0.3f, 0.5f, 0.3f);
		pet.AddComponent<Animator>();
		PlayerInfo info = pet.AddComponent<PlayerInfo>();
		info.jumpPhysic = pet.AddComponent<JumpPhysics>();
		info.speed = Speed;
		info.dieParticle = Particle("DieParticle", 1f);
		return pet;
	}

	/// <summary>An effect that removes itself after the given seconds.</summary>
	static GameObject Particle(string name, float time)
	{
		return Cached(name, key =>
		{
			GameObject particle = Engine.Prefab(key);
			AutoDestroy auto = particle.AddComponent<AutoDestroy>();
			auto.minTime = auto.maxTime = time;
			return particle;
		});
	}

	/// <summary>Level L of stage S (both from 1).</summary>
	static GameObject Level(int stage, int number)
	{
		Vector3[] way = { Vector3.zero, new Vector3(0f, 0f, Leg), new Vector3(4f, 0f, Leg), new Vector3(4f, 0f, Leg + 4f) };
		Vector3[] coins =
		{
			new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 6.5f), new Vector3(1.5f, 0f, Leg),
			new Vector3(3f, 0f, Leg), new Vector3(4f, 0f, Leg + 1.5f), new Vector3(4f, 0f, Leg + 3f),
		};
		StageInfo info = Course(string.Format("Stage_{0}_{1}", stage, number), way, coins);
		info.minCoin = 1;
		info.maxCoin = 2;

		bool tall = number % 2 == 0;
		GameObject hazard = Box(tall ? "Rock" : "Log", info.ObjectGroup, new Vector3(0f, 0f, HazardZ),
			new Vector3(1f, tall ? TallHazard : LowHazard, tall ? 0.2f : 0.1f), "Damage", false).gameObject;
		AnimationInfo rise = hazard.AddComponent<AnimationInfo>();
		rise.startClip = Make.Clip("hurdle_up", 0.5f);
		rise.endClip = Make.Clip("hurdle_down", 0.5f);

		// Shown only on the level that holds the hidden stage's entry (StageInfo.Init).
		info.hiddenStage = Box("HiddenFlower", info.transform, new Vector3(4f, 0f, Leg + 2.25f), new Vector3(0.5f, 1f, 0.5f), "HiddenFlower", true)
			.gameObject.AddComponent<HiddenStage>();

		// The second level of the first two stages hides a pet before the hazard (met by collision).
		if (number == 2 && stage <= 2)
		{
			Box("HiddenAnimal", info.transform, new Vector3(0f, 0f, 1f), new Vector3(0.6f, 0.8f, 0.6f), "Untagged", false)
				.gameObject.AddComponent<HiddenAnimal>().animalIndex = stage;
		}
		return info.gameObject;
	}

	/// <summary>The hidden level: a straight bonus run full of coins, no hazard.</summary>
	static GameObject Hidden(int stage)
	{
		Vector3[] way = { Vector3.zero, new Vector3(0f, 0f, 12f) };
		StageInfo info = Course(string.Format("Stage_{0}_hidden", stage), way, Make.Array(12, i => new Vector3(0f, 0f, 1f + 0.8f * i)));
		info.isBonus = true;
		info.minCoin = info.maxCoin = 8;
		info.bonusCoinCount = 2;
		return info.gameObject;
	}

	/// <summary>The title's preview (level 0): a square loop (the last waypoint leads back to the third), nothing to collect.</summary>
	static GameObject PreviewLoop(int stage)
	{
		Vector3[] way = { Vector3.zero, new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 4f), new Vector3(4f, 0f, 4f), new Vector3(4f, 0f, 0f), Vector3.zero };
		StageInfo info = Course(string.Format("Stage_{0}_0", stage), way, new Vector3[0], false);
		info.CoinPrefab = info.StarPrefab = null;
		info.startClip = info.endClip = null;
		return info.gameObject;
	}

	/// <summary>A level root: StageInfo with its waypoints, coin points, items, clips and an end trigger at the last waypoint.</summary>
	static StageInfo Course(string name, Vector3[] way, Vector3[] coinPoints, bool end = true)
	{
		StageInfo info = Engine.Prefab(name).AddComponent<StageInfo>();
		Transform root = info.transform;
		info.wayPoints = new List<Transform>();
		for (int i = 0; i < way.Length; i++)
		{
			info.wayPoints.Add(Node("WayPoint" + i, root, way[i]));
		}
		info.coinPoints = new List<Transform>();
		for (int i = 0; i < coinPoints.Length; i++)
		{
			info.coinPoints.Add(Node("CoinPoint" + i, root, coinPoints[i]));
		}
		info.CoinPrefab = Item("Coin");
		info.StarPrefab = Item("Star");
		info.startClip = Make.Clip("level_in", 0.5f);
		info.endClip = Make.Clip("level_out", 0.5f);
		info.ObjectGroup = Node("Objects", root, Vector3.zero);
		info.maxCoinIndex = 2;
		if (end)
		{
			Box("End", root, way[way.Length - 1], new Vector3(1f, 2f, 1f), "End", true);
		}
		return info;
	}

	/// <summary>A coin (CoinInfo: values 1, 2, 3, doubled 2, 4, 6) or a star (StarInfo), in a tall trigger box.</summary>
	static GameObject Item(string name)
	{
		return Cached(name, key =>
		{
			GameObject item = Engine.Prefab(key);
			BoxCollider box = item.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 1.5f, 0f);
			box.size = new Vector3(0.6f, 3f, 0.6f);
			item.AddComponent<AnimationInfo>();
			if (key == "Star")
			{
				item.AddComponent<StarInfo>().particle = Particle("StarParticle", 0.5f);
				return item;
			}
			CoinInfo coin = item.AddComponent<CoinInfo>();
			coin.meshFilter = item.AddComponent<MeshFilter>();
			coin.coins = Make.Array(3, i => new CoinDetail { coinValue = i + 1 });
			coin.coinsDouble = Make.Array(3, i => new CoinDetail { coinValue = 2 * (i + 1) });
			coin.particle = Particle("CoinParticle", 0.5f);
			return item;
		});
	}

	/// <summary>A stage's background: BackgroundSetting choosing high or low water, and its sound.</summary>
	public static GameObject Background(int stage)
	{
		return Cached("Background_" + Boot.StageNames[stage], key =>
		{
			GameObject background = Engine.Prefab(key);
			background.AddComponent<PlayAudio>();
			BackgroundSetting setting = background.AddComponent<BackgroundSetting>();
			setting.highWater = Node("HighWater", background.transform, Vector3.zero).gameObject;
			setting.lowWater = Node("LowWater", background.transform, Vector3.zero).gameObject;
			return background;
		});
	}

	/// <summary>The letterbox bar CameraSetting puts at each side: a camera and a pattern, coloured per stage.</summary>
	public static GameObject SideBar(Color[] colors)
	{
		return Cached("BackScissor", key =>
		{
			GameObject bar = Engine.Prefab(key);
			CameraSide side = bar.AddComponent<CameraSide>();
			side.target = bar.AddComponent<Camera>();
			side.pattern = Make.Image("BarPattern", bar.transform);
			side.colors = colors;
			Make.Text("BarColor", bar.transform).gameObject.AddComponent<ColorText>().graphic = side.pattern;
			return bar;
		});
	}

	static Transform Node(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go.transform;
	}

	/// <summary>A box standing on the ground at position.</summary>
	static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, string tag, bool trigger)
	{
		BoxCollider box = Node(name, parent, position).gameObject.AddComponent<BoxCollider>();
		box.tag = tag;
		box.center = new Vector3(0f, size.y * 0.5f, 0f);
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}
}

/// <summary>Shows in its Text what only a renderer would: the colour of a graphic, as #RRGGBB.</summary>
public class ColorText : MonoBehaviour
{
	public Graphic graphic;

	void LateUpdate()
	{
		Color32 c = graphic.color;
		GetComponent<Text>().text = string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}
}
