/*
 * Scrolls the lane under the rolling ball by moving a root object backwards and recycling
 * fixed-length blocks built from level data. Awake copies the level data placed by the previous
 * scene. Initialize prepares the builder and measures the field, and BuildLevel lays out the first
 * blocks. FixedUpdate then adds the ball's speed to the distance travelled and scrolls the field.
 * A queue keeps the live blocks in lane order, so the front block is the one released once it
 * passes behind.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// レベルの情報、コマ進行を管理する
/// </summary>
public class LevelController : MonoBehaviour
{
	/// <summary>
	/// Length of one block along z; both block placement and the scroll wrap in ScrollField use it.
	/// </summary>
	public const float blockLength = 50f;
	/// <summary>
	/// Most blocks that exist at once.
	/// </summary>
	public const int sectionNumber = 10;

	private Queue<LevelBlock> blocks;
	private GameObject levelRoot;
	private Vector3 localScroll;
	private int tailBlockId;
	private LevelData localLevelData;

	/// <summary>
	/// レーンの長さ(float)
	/// </summary>
	public float mileage { get; private set; }
	/// <summary>
	/// レベルのブロックの数(int)
	/// </summary>
	public int numberOfBlocks { get; private set; }
	/// <summary>
	/// レーンの長さ(float)
	/// </summary>
	public float fieldLength { get; private set; }

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// Check existence of DetailObject

		LevelDetailObject detailObject = LevelDetailObject.Find();
		if (detailObject != null)
		{
			// Replace Data

			localLevelData = Instantiate(detailObject.levelData) as LevelData;

			// Extra Rule

			SingletonMonoBehaviour<BowlingManager>.Instance.SetDetail(detailObject);
		}
	}

	/// <summary>
	/// 1/fps秒おきの更新処理
	///  - ボールの速度取得
	///  - フィールドの移動
	/// </summary>
	private void FixedUpdate()
	{
		if (SingletonMonoBehaviour<BowlingManager>.Instance.isPaused)
		{
			return;
		}
		if (SingletonMonoBehaviour<BowlingManager>.Instance.ball == null)
		{
			return;
		}
		float speed = SingletonMonoBehaviour<BowlingManager>.Instance.ball.speed;
		// Speed is added once per fixed step, so it is a distance per step rather than per second.
		mileage += speed;
		if (mileage > fieldLength)
		{
			mileage = fieldLength;
		}

		// STRIKE以後はレベルを止めてボールだけ移動させる

		if (SingletonMonoBehaviour<BowlingManager>.Instance.sequence == BowlingSequence.Goal)
		{
			SingletonMonoBehaviour<BowlingManager>.Instance.ball.MoveForward();
		}
		else
		{
			ScrollField(speed);
		}
	}

	/// <summary>
	/// 初期化（Prepared）
	/// </summary>
	public void Initialize()
	{
		// Must run before BuildLevel, which needs the queue and the root created here.
		blocks = new Queue<LevelBlock>();

		// Optimize data goes to the builder with the area type only when it exists and is
		// non-empty; otherwise the builder gets just the area type.
		if (localLevelData.optimizeData != null && localLevelData.optimizeData.Length > 0)
		{
			SingletonMonoBehaviour<LevelBuilder>.Instance.InitializeWithOptimizeData(localLevelData.optimizeData, localLevelData.typeArea);
		}
		else
		{
			SingletonMonoBehaviour<LevelBuilder>.Instance.Initialize(localLevelData.typeArea);
		}

		levelRoot = SingletonMonoBehaviour<LevelBuilder>.Instance.CreateRoot();
		levelRoot.transform.parent = transform;

		numberOfBlocks = localLevelData.details.Length;
		// For example, 11 field blocks give 10 × 50 = 500, the cap that FixedUpdate puts on
		// mileage.
		fieldLength = (localLevelData.numberOfFieldBlocks - 1) * blockLength;
	}

	private void ResetLevel()
	{
		// Every LevelBlock under the root is released, so blocks left from an earlier run are
		// returned as well.
		LevelBlock[] allBlocks = levelRoot.GetComponentsInChildren<LevelBlock>();
		foreach (LevelBlock block in allBlocks)
		{
			SingletonMonoBehaviour<LevelBuilder>.Instance.ReleaseBlock(block);
		}
		blocks.Clear();
	}

	/// <summary>
	/// Prepared->Start
	/// </summary>
	public void BuildLevel()
	{
		ResetLevel();

		// numBlocksは生成するコマの数とレベルブロックのコマ数の小さい方

		int numBlocks = localLevelData.details.Length > sectionNumber
			? sectionNumber : localLevelData.details.Length;
		// For example, 25 details build 10 blocks and 4 details build 4; afterwards tailBlockId is
		// the next detail to build.
		tailBlockId = 0;

		// initialize blocks

		while (tailBlockId < numBlocks)
		{
			CreateBlock(tailBlockId);

			tailBlockId++;
		}
		// Resetting scroll and mileage makes a rebuilt level start from its beginning.
		localScroll = Vector3.zero;
		levelRoot.transform.localPosition = localScroll;
		mileage = 0.0f;

		RefreshQueue();
	}

	/// <summary>
	/// フィールドを移動させる
	/// </summary>
	/// <param name="speed">移動させる距離</param>
	private void ScrollField(float speed)
	{
		// Only the root moves, toward -z. For example, z at -49 with speed 3 becomes -52, which
		// passes -50, so z wraps to -2 and the front block is swapped for the next one.
		localScroll.z -= speed;

		// 移動距離がフィールドの長さを超えたら新しいブロックを追加し元のブロックを解放する

		if (localScroll.z < -blockLength)
		{
			// 移動距離をリセット

			localScroll.z += blockLength;

			// 元のブロックを削除

			LevelBlock block = blocks.Dequeue();
			SingletonMonoBehaviour<LevelBuilder>.Instance.ReleaseBlock(block);

			// 新しいブロックを追加

			if (tailBlockId < numberOfBlocks)
			{
				// Once every detail has been built, nothing is added and the queue shrinks by one
				// block on each wrap.
				CreateBlock(tailBlockId);

				tailBlockId++;
			}

			// Re-laying the queue moves every block back one block length, which cancels the 50
			// added to the scroll, so the view does not jump.
			RefreshQueue();
		}

		// フィールドを移動

		levelRoot.transform.localPosition = localScroll;
	}

	/// <summary>
	/// 指定インデックスのブロックを生成
	/// </summary>
	/// <param name="index">指定インデックス。LevelData.detailの要素番号</param>
	private void CreateBlock(int index)
	{
		LevelBlock block = SingletonMonoBehaviour<LevelBuilder>.Instance.CreateBlock(localLevelData.details[index]);
		block.transform.parent = levelRoot.transform;
		// The block's name is its detail index.
		block.name = index.ToString();

		blocks.Enqueue(block);
	}

	/// <summary>
	/// ブロックの再配置
	/// </summary>
	private void RefreshQueue()
	{
		// The struct enumerator is held in a local so that MoveNext advances it. Blocks go at 0,
		// 50, 100 and so on along forward, in queue order.
		Queue<LevelBlock>.Enumerator enumerator = blocks.GetEnumerator();
		for (int i = 0; i < blocks.Count; i++)
		{
			enumerator.MoveNext();
			enumerator.Current.transform.localPosition = (Vector3.forward) * i * blockLength;
		}
	}
}
