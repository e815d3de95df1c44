using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RecipeBookTests
{
    SoundDefinition open = World.Sound("open", 9), close = World.Sound("close", 9), page = World.Sound("page", 9), cross = World.Sound("cross", 9);
    Sprite sprite = new Sprite();
    OpenRecipeBook book;
    Animator button;
    GameObject container;
    Transform pages, crosses;
    SwipePress swipe;

    void Build()
    {
        var step = GameState.instance.recipe.steps[0];
        step.bookSprite = sprite;
        step.crossCount = 1;
        new GameObject("step").AddComponent<StepState>();
        button = World.Make("bookButton", new Vector3(4, -3, 0), null, typeof(BoxCollider2D), typeof(SpriteButton)).AddComponent<Animator>();
        container = new GameObject("book");
        container.SetActive(false);
        book = new GameObject("recipeBook").AddComponent<OpenRecipeBook>();
        book.openSound = open;
        book.closeSound = close;
        book.button = button.gameObject;
        book.container = container;
        pages = World.Make("pages", Vector3.zero, container.transform, typeof(BookNavigation)).transform;
        pages.GetComponent<BookNavigation>().pageSound = page;
        swipe = pages.gameObject.AddComponent<SwipePress>();
        World.Make("todo", Vector3.zero, pages, typeof(SpriteRenderer), typeof(ChangeSpriteDependingOfScene));
        crosses = World.Make("crosses", Vector3.zero, pages.GetChild(0)).AddComponent<CrossManager>().transform;
        crosses.GetComponent<CrossManager>().crossSound = cross;
        for (int i = 0; i < 3; i++) World.Make("entry", Vector3.zero, crosses, typeof(Animator));
        World.Make("page2", Vector3.zero, pages);
        World.Make("page3", Vector3.zero, pages);
        World.Make("back", new Vector3(-6, 4, 0), container.transform, typeof(BoxCollider2D), typeof(SpriteButton)).AddComponent<arrowBack>().recipeBook = book;
    }

    int Page => pages.GetChild(0).gameObject.activeSelf ? 0 : pages.GetChild(1).gameObject.activeSelf ? 1 : 2;

    void Press(float downX, float upX)
    {
        swipe.OnPointerDown(new PointerEventData(EventSystem.current) { position = new Vector2(downX, 500) });
        swipe.OnPointerUp(new PointerEventData(EventSystem.current) { position = new Vector2(upX, 500) });
    }

    string Triggers(int i) => string.Join(",", crosses.GetChild(i).GetComponent<Animator>().triggersSet);

    [Fact]
    public void ClickOpensTheBookOnTheStepThenSwipeAndBack()
    {
        World.StartIn("StartWashHands", Build);
        World.Tap(new Vector3(4, -3, 0));
        Assert.Equal(1, World.Playing(open));
        Assert.Equal(new[] { "touch" }, button.triggersSet);
        Assert.True(button.GetBool("withTodo") && !container.activeSelf);

        Host.Run(0.5f);
        Assert.True(container.activeSelf);
        Assert.Equal(new[] { "touch", "touch" }, button.triggersSet);
        Host.Frame();
        Assert.Equal(0, Page);
        Assert.Same(sprite, pages.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("crossed", Triggers(0));
        Host.Run(0.9f);
        Assert.Equal("", Triggers(1));
        Host.Run(0.2f);
        Assert.Equal("crossing", Triggers(1));
        Assert.Equal("", Triggers(2));
        Assert.Equal(1, World.Playing(cross));

        Press(1500, 1000);
        Assert.Equal(1, Page);
        Assert.Equal(1, World.Playing(page));

        World.Tap(new Vector3(-6, 4, 0));
        Assert.True(!container.activeSelf && book.wasOpened);
        Assert.Equal(1, World.Playing(close));
    }

    [Fact]
    public void PagesClampWithoutSoundAndTapsTurnByScreenHalf()
    {
        World.StartIn("StartWashHands", Build);
        container.SetActive(true);
        Press(500, 510);
        Assert.Equal(0, Page);
        Press(1500, 1490);
        Press(1500, 1490);
        Press(1500, 1490);
        Assert.Equal(2, Page);
        Assert.Equal(2, World.Playing(page));
        Press(1000, 1500);
        Assert.Equal(1, Page);
        container.SetActive(false);
        container.SetActive(true);
        Assert.Equal(0, Page);
        Assert.Equal(3, World.Playing(page));
    }
}
