/*
 * Holds state shared across pages: the project list, the selected project id and the loading and
 * drawer flags. Each setter stores its value, then calls every registered synchronous observer in
 * registration order with this instance. ProjectId also starts the async observers first.
 * ReloadProjects drives a full refresh through these setters, so observers see loading start, the
 * new list, loading end, and finally the default project.
 */
namespace DortaLia.Services;

public class GlobalState
{
    private readonly ILogger<GlobalState> _logger;
    private readonly IProjectService _projectService;
    private string _projectId;
    private bool _ShowDrawer;
    private bool _IsLoading;
    private List<Project> _Projects;

    /// <summary>
    /// Observers must not call Observe or Unobserve from inside a callback, because changing a List
    /// during foreach throws.
    /// </summary>
    private List<Action<GlobalState>> observers = new();
    private List<Func<GlobalState, Task>> asyncObservers = new();

    /// <summary>
    /// Replaced on each ReloadProjects; setting it notifies no one.
    /// </summary>
    public Guid Gid { get; set; } = System.Guid.NewGuid();

    public GlobalState(ILogger<GlobalState> logger, IProjectService projectService)
    {
        this._logger = logger;
        this._projectService = projectService;
    }

    public bool ShowDrawer
    {
        get
        {
            return _ShowDrawer;
        }
        set
        {
            _ShowDrawer = value;
            foreach (var item in observers)
            {
                item(this);
            }
        }
    }

    public bool IsLoading
    {
        get
        {
            return _IsLoading;
        }
        set
        {
            _IsLoading = value;
            foreach (var item in observers)
            {
                item(this);
            }
        }
    }

    public List<Project> Projects
    {
        get
        {
            return _Projects;
        }
        set
        {
            _Projects = value;
            foreach (var item in observers)
            {
                item(this);
            }
        }
    }

    /// <summary>
    /// If GetProjects throws, the finally block still clears IsLoading and the exception
    /// propagates, so ProjectId keeps its old value.
    /// </summary>
    public async Task ReloadProjects(){
        IsLoading = true;
        Gid = Guid.NewGuid();
        try{
            Projects = await _projectService.GetProjects();
        }finally{
            IsLoading = false;
        }
        // Selects the first project after each reload, which replaces any earlier selection and
        // triggers both kinds of observer.
        if(Projects.Any()){
            ProjectId = Projects.FirstOrDefault().Id;
        }
    }

    public string ProjectId
    {
        get
        {
            return _projectId;
        }
        set
        {
            _projectId = value;
            // Async observers are started one at a time and not waited for, as the browser's single
            // thread cannot block on them; the synchronous observers run right after.
            asyncObservers.ForEach(x=>x(this));
            foreach (var item in observers)
            {
                item(this);
            }
        }
    }




    /// <summary>
    /// Duplicates are kept; a component removes its observer with Unobserve when it is disposed.
    /// </summary>
    public void Observe(Action<GlobalState> onChange)
    {
        this.observers.Add(onChange);
    }

    public void Unobserve(Action<GlobalState> onChange)
    {
        this.observers.Remove(onChange);
    }

    /// <summary>
    /// Async observers are only notified by ProjectId, and no method here removes them.
    /// </summary>
    public void Observe(Func<GlobalState, Task> onChange)
    {
        this.asyncObservers.Add(onChange);
    }
}
